// Stand-in for SQL Server (not SQL Server): a small TDS server on 127.0.0.1 that takes System.Data.SqlClient's
// connections and hands every stored-procedure call, SQL text batch and transaction to MariaDB through MySqlConnector.
// It speaks only what SqlClient sends here (see ../../README.md) and holds no business logic: that lives in db/.
// Settings: TDS_PUERTO (port to listen on) and MARIADB_CONEXION (MySqlConnector connection string, without database).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Threading;
using MySqlConnector;

namespace SqlServerStandIn
{
    /// <summary>
    /// Runs a loopback TCP server that speaks enough of SQL Server's TDS protocol for SqlClient,
    /// with one background thread per connection. Each stored-procedure call, SQL text batch and
    /// transaction request is forwarded to a MariaDB connection opened at login. clsSesion reads a
    /// whole message, which may arrive split over several packets, dispatches it by packet type,
    /// and writes the reply back in packets of at most 4096 bytes. Procedure calls are looked up in
    /// information_schema and rebuilt as CALL statements with positional parameters. Their result
    /// sets are written row by row, with clsTipos choosing each column's wire type. MariaDB errors
    /// and failed look-ups go back to the client as error tokens, while any other exception closes
    /// the session.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            int intPuerto = int.Parse(Environment.GetEnvironmentVariable("TDS_PUERTO") ?? "14330");
            string strMariaDb = Environment.GetEnvironmentVariable("MARIADB_CONEXION") ?? "Server=127.0.0.1;User ID=root";
            TcpListener objEscucha = new TcpListener(IPAddress.Loopback, intPuerto);
            objEscucha.Start();
            Console.WriteLine("Stand-in de SQL Server escuchando en 127.0.0.1:" + intPuerto);
            while (true)
            {
                TcpClient objCliente = objEscucha.AcceptTcpClient();
                new Thread(() => new clsSesion(objCliente, strMariaDb).Atender()) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>
    /// One client connection: reads TDS messages and answers them from MariaDB.
    /// </summary>
    public class clsSesion
    {
        private const int TAMANO_PAQUETE = 4096;
        private static readonly byte[] COLACION = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly TcpClient objCliente;
        private readonly NetworkStream objRed;
        private readonly string strMariaDb;
        private MySqlConnection objConexion;
        private MySqlTransaction objTransaccion;
        private long lngDescriptor;

        public clsSesion(TcpClient objCliente, string strMariaDb)
        {
            this.objCliente = objCliente;
            this.strMariaDb = strMariaDb;
            objRed = objCliente.GetStream();
        }

        public void Atender()
        {
            try
            {
                while (true)
                {
                    byte[] arrMensaje = LeerMensaje(out byte bytTipo, out byte bytEstado);
                    if (arrMensaje == null) break;
                    if ((bytEstado & 0x08) != 0) Reiniciar();
                    switch (bytTipo)
                    {
                        case 0x12: Enviar(new byte[] { 0x01, 0x00, 0x06, 0x00, 0x01, 0xFF, 0x02 }); break;
                        case 0x10: Login(arrMensaje); break;
                        case 0x03: Ejecutar(arrMensaje, true); break;
                        case 0x01: Ejecutar(arrMensaje, false); break;
                        case 0x0E: Transaccion(arrMensaje); break;
                        case 0x06: Enviar(Done(0xFD, 0x20, 0, 0)); break;
                        // Any other packet type, such as a bulk load, ends the session through the
                        // catch below, whereas SQL Server accepts those message types.
                        default: throw new NotSupportedException("Paquete TDS " + bytTipo);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
            }
            finally
            {
                objConexion?.Dispose();
                objCliente.Close();
            }
        }

        #region Mensajes

        private byte[] LeerMensaje(out byte bytTipo, out byte bytEstado)
        {
            MemoryStream objMensaje = new MemoryStream();
            bytTipo = 0;
            bytEstado = 0;
            bool blnPrimero = true;
            while (true)
            {
                byte[] arrCabecera = LeerExacto(8);
                if (arrCabecera == null) return null;
                bytTipo = arrCabecera[0];
                if (blnPrimero) bytEstado = arrCabecera[1];
                blnPrimero = false;
                byte[] arrDatos = LeerExacto(((arrCabecera[2] << 8) | arrCabecera[3]) - 8);
                if (arrDatos == null) return null;
                objMensaje.Write(arrDatos);
                if ((arrCabecera[1] & 0x01) != 0) return objMensaje.ToArray();
            }
        }

        private byte[] LeerExacto(int intLongitud)
        {
            byte[] arrDatos = new byte[intLongitud];
            int intLeidos = 0;
            while (intLeidos < intLongitud)
            {
                int n = objRed.Read(arrDatos, intLeidos, intLongitud - intLeidos);
                if (n == 0) return null;
                intLeidos += n;
            }
            return arrDatos;
        }

        private void Enviar(byte[] arrDatos)
        {
            int intPosicion = 0;
            byte bytPaquete = 1;
            do
            {
                int n = Math.Min(TAMANO_PAQUETE - 8, arrDatos.Length - intPosicion);
                bool blnUltimo = intPosicion + n >= arrDatos.Length;
                objRed.Write(new byte[] { 0x04, (byte)(blnUltimo ? 1 : 0), (byte)((n + 8) >> 8), (byte)((n + 8) & 0xFF), 0, 0, bytPaquete++, 0 });
                objRed.Write(arrDatos, intPosicion, n);
                intPosicion += n;
            } while (intPosicion < arrDatos.Length);
            objRed.Flush();
        }

        private static byte[] Done(byte bytToken, ushort intEstado, ushort intComando, long lngFilas)
        {
            MemoryStream objDatos = new MemoryStream();
            BinaryWriter w = new BinaryWriter(objDatos);
            w.Write(bytToken);
            w.Write(intEstado);
            w.Write(intComando);
            w.Write(lngFilas);
            return objDatos.ToArray();
        }

        #endregion

        #region Sesión

        private void Login(byte[] arrLogin)
        {
            // Only the database name is read from the login. The user name and password are
            // ignored and no credentials are checked, unlike SQL Server, which refuses a login it
            // cannot authenticate. MariaDB is reached with the account in MARIADB_CONEXION
            // instead.
            int intOffset = BitConverter.ToUInt16(arrLogin, 68);
            int intLargo = BitConverter.ToUInt16(arrLogin, 70);
            string strBase = Encoding.Unicode.GetString(arrLogin, intOffset, intLargo * 2);
            MySqlConnectionStringBuilder objCadena = new MySqlConnectionStringBuilder(strMariaDb) { Database = strBase, AllowUserVariables = true };
            objConexion = new MySqlConnection(objCadena.ConnectionString);
            objConexion.Open();

            MemoryStream objDatos = new MemoryStream();
            BinaryWriter w = new BinaryWriter(objDatos);
            w.Write(new byte[] { 0xE3, 0x08, 0x00, 0x07, 0x05 });
            w.Write(COLACION);
            w.Write((byte)0x00);
            byte[] arrNombre = Encoding.Unicode.GetBytes("Stand-in");
            w.Write((byte)0xAD);
            w.Write((ushort)(1 + 4 + 1 + arrNombre.Length + 4));
            w.Write(new byte[] { 0x01, 0x74, 0x00, 0x00, 0x04, (byte)(arrNombre.Length / 2) });
            w.Write(arrNombre);
            w.Write(new byte[] { 0x0F, 0x00, 0x07, 0xD0 });
            w.Write(Done(0xFD, 0, 0, 0));
            Enviar(objDatos.ToArray());
        }

        private void Reiniciar()
        {
            if (objTransaccion != null)
            {
                objTransaccion.Rollback();
                objTransaccion = null;
            }
            objConexion?.ResetConnectionAsync().GetAwaiter().GetResult();
        }

        private void Transaccion(byte[] arrMensaje)
        {
            int intPosicion = (int)BitConverter.ToUInt32(arrMensaje, 0);
            int intTipo = BitConverter.ToUInt16(arrMensaje, intPosicion);
            MemoryStream objDatos = new MemoryStream();
            BinaryWriter w = new BinaryWriter(objDatos);
            w.Write(new byte[] { 0xE3, 0x0B, 0x00 });
            if (intTipo == 5)
            {
                objTransaccion = objConexion.BeginTransaction();
                w.Write(new byte[] { 0x08, 0x08 });
                w.Write(++lngDescriptor);
                w.Write((byte)0x00);
            }
            else
            {
                if (intTipo == 7) objTransaccion.Commit(); else objTransaccion?.Rollback();
                objTransaccion = null;
                w.Write(new byte[] { (byte)(intTipo == 7 ? 0x09 : 0x0A), 0x00, 0x08 });
                w.Write(lngDescriptor);
            }
            w.Write(Done(0xFD, 0, 0, 0));
            Enviar(objDatos.ToArray());
        }

        #endregion

        #region Ejecución

        private void Ejecutar(byte[] arrMensaje, bool blnProcedimiento)
        {
            int p = (int)BitConverter.ToUInt32(arrMensaje, 0);
            MemoryStream objDatos = new MemoryStream();
            BinaryWriter w = new BinaryWriter(objDatos);
            string strNombre = null;
            try
            {
                MySqlCommand cmdComando = blnProcedimiento
                    ? ComandoProcedimiento(arrMensaje, p, out strNombre)
                    : new MySqlCommand(Encoding.Unicode.GetString(arrMensaje, p, arrMensaje.Length - p), objConexion, objTransaccion);
                using (cmdComando)
                using (MySqlDataReader rdr = cmdComando.ExecuteReader())
                {
                    bool blnResultado = false;
                    do
                    {
                        if (rdr.FieldCount == 0) continue;
                        blnResultado = true;
                        long lngFilas = EscribirResultado(w, rdr);
                        w.Write(Done(blnProcedimiento ? (byte)0xFF : (byte)0xFD, 0x11, 0xC1, lngFilas));
                    } while (rdr.NextResult());
                    int intAfectadas = rdr.RecordsAffected;
                    if (intAfectadas > 0 || !blnResultado)
                    {
                        w.Write(Done(blnProcedimiento ? (byte)0xFF : (byte)0xFD, 0x11, 0xC5, Math.Max(intAfectadas, 0)));
                    }
                }
                if (blnProcedimiento)
                {
                    w.Write(new byte[] { 0x79, 0, 0, 0, 0 });
                    w.Write(Done(0xFE, 0, 0xE0, 0));
                }
                else
                {
                    w.Write(Done(0xFD, 0, 0, 0));
                }
            }
            catch (clsErrorServidor ex)
            {
                objDatos.SetLength(0);
                EscribirError(w, ex.intNumero, ex.Message, strNombre, blnProcedimiento);
            }
            catch (MySqlException ex)
            {
                objDatos.SetLength(0);
                // Every MariaDB failure is reported under number 50000 with MariaDB's own message,
                // not under the number SQL Server would use for the same fault.
                EscribirError(w, 50000, ex.Message, strNombre, blnProcedimiento);
            }
            Enviar(objDatos.ToArray());
        }

        private MySqlCommand ComandoProcedimiento(byte[] arrMensaje, int p, out string strNombre)
        {
            int intLargo = BitConverter.ToUInt16(arrMensaje, p);
            // A call that names its procedure by number instead of by name ends the session with
            // this exception, while SQL Server accepts such calls.
            if (intLargo == 0xFFFF) throw new NotSupportedException("RPC por ProcID");
            strNombre = Encoding.Unicode.GetString(arrMensaje, p + 2, intLargo * 2);
            p += 2 + intLargo * 2 + 2;
            // Any schema or database prefix is dropped, and the procedure is searched for only in
            // the connection's current MariaDB database, whereas SQL Server resolves the qualified
            // name it is given.
            strNombre = strNombre.Substring(strNombre.LastIndexOf('.') + 1).Trim('[', ']');

            Dictionary<string, object> dicEnviados = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            while (p < arrMensaje.Length)
            {
                int intNombre = arrMensaje[p];
                string strParametro = Encoding.Unicode.GetString(arrMensaje, p + 1, intNombre * 2).TrimStart('@');
                p += 1 + intNombre * 2;
                byte bytEstado = arrMensaje[p++];
                object objValor = clsTipos.LeerValor(arrMensaje, ref p);
                dicEnviados[strParametro] = (bytEstado & 0x02) != 0 ? null : objValor;
            }

            // the procedure's name as MariaDB spells it and its parameters, in one look-up
            string strProcedimiento = null;
            List<string> lstParametros = new List<string>();
            using (MySqlCommand cmdRutina = new MySqlCommand(
                "SELECT r.ROUTINE_NAME, p.PARAMETER_NAME FROM information_schema.ROUTINES r " +
                "LEFT JOIN information_schema.PARAMETERS p ON p.SPECIFIC_SCHEMA = r.ROUTINE_SCHEMA AND p.SPECIFIC_NAME = r.ROUTINE_NAME " +
                "AND p.ROUTINE_TYPE = 'PROCEDURE' AND p.ORDINAL_POSITION > 0 " +
                "WHERE r.ROUTINE_SCHEMA = DATABASE() AND r.ROUTINE_TYPE = 'PROCEDURE' AND r.ROUTINE_NAME = @n ORDER BY p.ORDINAL_POSITION",
                objConexion, objTransaccion))
            {
                cmdRutina.Parameters.AddWithValue("@n", strNombre);
                using (MySqlDataReader rdr = cmdRutina.ExecuteReader())
                {
                    while (rdr.Read())
                    {
                        strProcedimiento = rdr.GetString(0);
                        if (!rdr.IsDBNull(1)) lstParametros.Add(rdr.GetString(1));
                    }
                }
            }
            if (strProcedimiento == null)
                throw new clsErrorServidor(2812, "Could not find stored procedure '" + strNombre + "'.");
            foreach (string strEnviado in dicEnviados.Keys)
            {
                if (!lstParametros.Exists(x => string.Equals(x, strEnviado, StringComparison.OrdinalIgnoreCase)))
                    throw new clsErrorServidor(8145, "@" + strEnviado + " is not a parameter for procedure " + strNombre + ".");
            }

            MySqlCommand cmdLlamada = new MySqlCommand("", objConexion, objTransaccion);
            List<string> lstMarcas = new List<string>();
            for (int i = 0; i < lstParametros.Count; i++)
            {
                // A declared parameter the client did not send is passed as NULL. SQL Server
                // instead fails the call with an error when that parameter has no default.
                dicEnviados.TryGetValue(lstParametros[i], out object objValor);
                cmdLlamada.Parameters.AddWithValue("@p" + i, objValor ?? DBNull.Value);
                lstMarcas.Add("@p" + i);
            }
            cmdLlamada.CommandText = "CALL `" + strProcedimiento + "`(" + string.Join(",", lstMarcas) + ")";
            return cmdLlamada;
        }

        private static long EscribirResultado(BinaryWriter w, MySqlDataReader rdr)
        {
            var lstEsquema = rdr.GetColumnSchema();
            clsTipos[] arrTipos = new clsTipos[lstEsquema.Count];
            w.Write((byte)0x81);
            w.Write((ushort)lstEsquema.Count);
            for (int i = 0; i < lstEsquema.Count; i++)
            {
                arrTipos[i] = new clsTipos(lstEsquema[i]);
                w.Write(new byte[] { 0, 0, 0, 0, 0x09, 0x00 });
                arrTipos[i].EscribirTipo(w);
                EscribirBVarchar(w, lstEsquema[i].ColumnName);
            }
            long lngFilas = 0;
            while (rdr.Read())
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < arrTipos.Length; i++)
                {
                    arrTipos[i].EscribirValor(w, rdr.IsDBNull(i) ? null : rdr.GetValue(i));
                }
                lngFilas++;
            }
            return lngFilas;
        }

        private static void EscribirError(BinaryWriter w, int intNumero, string strMensaje, string strProcedimiento, bool blnProcedimiento)
        {
            MemoryStream objToken = new MemoryStream();
            BinaryWriter t = new BinaryWriter(objToken);
            t.Write(intNumero);
            t.Write((byte)1);
            t.Write((byte)16);
            t.Write((ushort)strMensaje.Length);
            t.Write(Encoding.Unicode.GetBytes(strMensaje));
            EscribirBVarchar(t, "Stand-in");
            EscribirBVarchar(t, strProcedimiento ?? "");
            t.Write(1);
            w.Write((byte)0xAA);
            w.Write((ushort)objToken.Length);
            w.Write(objToken.ToArray());
            if (blnProcedimiento)
            {
                w.Write(Done(0xFE, 0x02, 0xE0, 0));
            }
            else
            {
                w.Write(Done(0xFD, 0x03, 0, 0));
                w.Write(Done(0xFD, 0, 0, 0));
            }
        }

        internal static void EscribirBVarchar(BinaryWriter w, string strTexto)
        {
            w.Write((byte)strTexto.Length);
            w.Write(Encoding.Unicode.GetBytes(strTexto));
        }

        #endregion
    }

    /// <summary>
    /// A SQL Server error with its number, sent to the client as an ERROR token.
    /// </summary>
    public class clsErrorServidor : Exception
    {
        public int intNumero;

        public clsErrorServidor(int intNumero, string strMensaje) : base(strMensaje)
        {
            this.intNumero = intNumero;
        }
    }

    /// <summary>
    /// TDS types: parameter values read from an RPC, and result columns written from MariaDB's column types.
    /// </summary>
    public class clsTipos
    {
        private static readonly DateTime FECHA_BASE = new DateTime(1900, 1, 1);
        private readonly char chrClase;
        private readonly byte bytLargo;
        private readonly byte bytPrecision;
        private readonly byte bytEscala;

        public clsTipos(System.Data.Common.DbColumn objColumna)
        {
            Type t = objColumna.DataType;
            if (t == typeof(int) || t == typeof(ushort)) { chrClase = 'i'; bytLargo = 4; }
            else if (t == typeof(long) || t == typeof(uint) || t == typeof(ulong)) { chrClase = 'i'; bytLargo = 8; }
            else if (t == typeof(short) || t == typeof(sbyte) || t == typeof(byte)) { chrClase = 'i'; bytLargo = 2; }
            else if (t == typeof(bool)) chrClase = 'b';
            else if (t == typeof(double) || t == typeof(float)) chrClase = 'f';
            else if (t == typeof(DateTime)) chrClase = 'd';
            else if (t == typeof(decimal))
            {
                chrClase = 'n';
                bytPrecision = (byte)Math.Clamp(objColumna.NumericPrecision ?? 38, 1, 38);
                bytEscala = (byte)Math.Clamp(objColumna.NumericScale ?? 0, 0, bytPrecision);
                bytLargo = (byte)(bytPrecision <= 9 ? 5 : bytPrecision <= 19 ? 9 : bytPrecision <= 28 ? 13 : 17);
            }
            else chrClase = objColumna.ColumnSize.HasValue && objColumna.ColumnSize <= 4000 ? 's' : 'm';
        }

        public void EscribirTipo(BinaryWriter w)
        {
            switch (chrClase)
            {
                case 'i': w.Write(new byte[] { 0x26, bytLargo }); break;
                case 'b': w.Write(new byte[] { 0x68, 0x01 }); break;
                case 'f': w.Write(new byte[] { 0x6D, 0x08 }); break;
                case 'd': w.Write(new byte[] { 0x6F, 0x08 }); break;
                case 'n': w.Write(new byte[] { 0x6A, bytLargo, bytPrecision, bytEscala }); break;
                case 's': w.Write(new byte[] { 0xE7, 0x40, 0x1F, 0x09, 0x04, 0xD0, 0x00, 0x34 }); break;
                default: w.Write(new byte[] { 0xE7, 0xFF, 0xFF, 0x09, 0x04, 0xD0, 0x00, 0x34 }); break;
            }
        }

        public void EscribirValor(BinaryWriter w, object objValor)
        {
            if (objValor == null)
            {
                if (chrClase == 's') w.Write((ushort)0xFFFF);
                else if (chrClase == 'm') w.Write(ulong.MaxValue);
                else w.Write((byte)0);
                return;
            }
            switch (chrClase)
            {
                case 'i':
                    w.Write(bytLargo);
                    if (bytLargo == 2) w.Write(Convert.ToInt16(objValor));
                    else if (bytLargo == 4) w.Write(Convert.ToInt32(objValor));
                    else w.Write(Convert.ToInt64(objValor));
                    break;
                case 'b': w.Write((byte)1); w.Write(Convert.ToBoolean(objValor) ? (byte)1 : (byte)0); break;
                case 'f': w.Write((byte)8); w.Write(Convert.ToDouble(objValor)); break;
                case 'd':
                    DateTime datValor = (DateTime)objValor;
                    w.Write((byte)8);
                    w.Write((int)Math.Floor((datValor - FECHA_BASE).TotalDays));
                    w.Write((uint)Math.Min(Math.Round(datValor.TimeOfDay.TotalMilliseconds * 0.3), 25919999));
                    break;
                case 'n':
                    decimal decValor = Math.Round(Convert.ToDecimal(objValor), bytEscala);
                    int[] arrBits = decimal.GetBits(decValor);
                    BigInteger objMagnitud = ((BigInteger)(uint)arrBits[2] << 64) | ((BigInteger)(uint)arrBits[1] << 32) | (uint)arrBits[0];
                    objMagnitud *= BigInteger.Pow(10, bytEscala - ((arrBits[3] >> 16) & 0xFF));
                    byte[] arrMagnitud = new byte[bytLargo - 1];
                    objMagnitud.ToByteArray(true).CopyTo(arrMagnitud, 0);
                    w.Write(bytLargo);
                    w.Write(decValor < 0 ? (byte)0 : (byte)1);
                    w.Write(arrMagnitud);
                    break;
                default:
                    byte[] arrTexto = Encoding.Unicode.GetBytes(objValor is byte[] arrBytes ? Encoding.UTF8.GetString(arrBytes) : Convert.ToString(objValor, System.Globalization.CultureInfo.InvariantCulture));
                    if (chrClase == 's')
                    {
                        w.Write((ushort)arrTexto.Length);
                    }
                    else
                    {
                        w.Write((ulong)arrTexto.Length);
                        if (arrTexto.Length > 0) w.Write(arrTexto.Length);
                    }
                    w.Write(arrTexto);
                    if (chrClase == 'm') w.Write(0);
                    break;
            }
        }

        /// <summary>
        /// Reads one RPC parameter value (TYPE_INFO and value) at p.
        /// </summary>
        public static object LeerValor(byte[] d, ref int p)
        {
            byte bytTipo = d[p++];
            int intLargo;
            switch (bytTipo)
            {
                case 0x26:
                    p++;
                    intLargo = d[p++];
                    p += intLargo;
                    switch (intLargo)
                    {
                        case 0: return null;
                        case 1: return d[p - 1];
                        case 2: return BitConverter.ToInt16(d, p - 2);
                        case 4: return BitConverter.ToInt32(d, p - 4);
                        default: return BitConverter.ToInt64(d, p - 8);
                    }
                case 0x68:
                    p++;
                    intLargo = d[p++];
                    p += intLargo;
                    return intLargo == 0 ? null : d[p - 1] != 0;
                case 0x6D:
                    p++;
                    intLargo = d[p++];
                    p += intLargo;
                    return intLargo == 0 ? null : intLargo == 4 ? BitConverter.ToSingle(d, p - 4) : BitConverter.ToDouble(d, p - 8);
                case 0x6A:
                case 0x6C:
                    byte bytEscala = d[p + 2];
                    p += 3;
                    intLargo = d[p++];
                    p += intLargo;
                    if (intLargo == 0) return null;
                    int s = p - intLargo;
                    byte[] arrMagnitud = new byte[12];
                    Array.Copy(d, s + 1, arrMagnitud, 0, Math.Min(12, intLargo - 1));
                    return new decimal(BitConverter.ToInt32(arrMagnitud, 0), BitConverter.ToInt32(arrMagnitud, 4), BitConverter.ToInt32(arrMagnitud, 8), d[s] == 0, bytEscala);
                case 0x6F:
                    p++;
                    intLargo = d[p++];
                    p += intLargo;
                    if (intLargo == 0) return null;
                    if (intLargo == 4) return FECHA_BASE.AddDays(BitConverter.ToUInt16(d, p - 4)).AddMinutes(BitConverter.ToUInt16(d, p - 2));
                    return FECHA_BASE.AddDays(BitConverter.ToInt32(d, p - 8)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(d, p - 4) / 0.3));
                case 0x28:
                    intLargo = d[p++];
                    p += intLargo;
                    return intLargo == 0 ? null : DateTime.MinValue.AddDays(d[p - 3] | (d[p - 2] << 8) | (d[p - 1] << 16));
                case 0x2A:
                    int intEscalaHora = d[p++];
                    intLargo = d[p++];
                    p += intLargo;
                    if (intLargo == 0) return null;
                    long lngHora = 0;
                    for (int i = intLargo - 4; i >= 0; i--) lngHora = (lngHora << 8) | d[p - intLargo + i];
                    int intDias = d[p - 3] | (d[p - 2] << 8) | (d[p - 1] << 16);
                    return DateTime.MinValue.AddDays(intDias).AddTicks(lngHora * (long)Math.Pow(10, 7 - intEscalaHora));
                case 0xE7:
                case 0xEF:
                case 0xA7:
                case 0xAF:
                    Encoding objCodificacion = bytTipo == 0xE7 || bytTipo == 0xEF ? Encoding.Unicode : Encoding.Latin1;
                    int intMaximo = BitConverter.ToUInt16(d, p);
                    p += 7;
                    byte[] arrTexto = intMaximo == 0xFFFF ? LeerPlp(d, ref p) : LeerCorto(d, ref p);
                    return arrTexto == null ? null : objCodificacion.GetString(arrTexto);
                default:
                    // A parameter of any other type, such as varbinary or uniqueidentifier, ends
                    // the session, because Ejecutar does not catch this exception. SQL Server
                    // accepts those types.
                    throw new NotSupportedException("Tipo TDS " + bytTipo);
            }
        }

        private static byte[] LeerCorto(byte[] d, ref int p)
        {
            int intLargo = BitConverter.ToUInt16(d, p);
            p += 2;
            if (intLargo == 0xFFFF) return null;
            p += intLargo;
            return d[(p - intLargo)..p];
        }

        private static byte[] LeerPlp(byte[] d, ref int p)
        {
            ulong lngTotal = BitConverter.ToUInt64(d, p);
            p += 8;
            if (lngTotal == ulong.MaxValue) return null;
            MemoryStream objTexto = new MemoryStream();
            while (true)
            {
                int intTrozo = BitConverter.ToInt32(d, p);
                p += 4;
                if (intTrozo == 0) return objTexto.ToArray();
                objTexto.Write(d, p, intTrozo);
                p += intTrozo;
            }
        }
    }
}
