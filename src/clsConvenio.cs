/*
 * Maps agreement rows in the point-of-sale database to objects and back. Every read and write goes
 * through one stored procedure, and the @varSentencia text sent with it picks the operation. An
 * instance serves both as a record and as the caller: several methods, insert and update among
 * them, read their inputs from the instance's own properties, while delete, history, product and
 * balance updates take the id as an argument. Each method fills a SqlParameter array slot by slot,
 * hands it to SqlData.Reader, Scalar or NonQuery with Constantes.BDD_PUNTO_VENTA, and converts the
 * result. Listing methods turn each reader row into a new instance through one of three private
 * mappers, each of which reads a different set of columns.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;

using Datos;

namespace ConvenioLogica
{
    /// <summary>
    /// Each instance is one agreement record; the static mappers always build new instances from
    /// reader rows, so a listing never changes the instance it was called on.
    /// </summary>
    public class clsConvenio
    {
          //stored procedure
          private const string strSP = "prc_ptv_mantenimiento_convenio";

          #region Propiedades

          public int CNV_ID { get; set; }
          public int EMP_ID { get; set; }
          public int TER_ID { get; set; }//CODIGO CLIENTE
          public string TER_IDENT { get; set; }//CI
          /// <summary>
          /// In rows built by funMakeTerceroCombo this holds the TER_RAZONSOCIAL column rather than
          /// the CNV_DESCRIPCION column.
          /// </summary>
          public string CNV_DESCRIPCION { get; set; }
          public int TCO_ID { get; set; }
          public string TCO_DESC { get; set; }
          public int CNV_ESTADO { get; set; }
          public string CNV_ESTADO_DESC { get; set; }
          public decimal PTJE_EMP { get; set; }
          public string PTJE_EMP_DESC { get; set; }
          public decimal PTJE_BEN { get; set; }
          public string PTJE_BEN_DESC { get; set; }
          public int CNV_PLAZO_DIAS { get; set; }
          /// <summary>
          /// funMake turns a NULL CNV_FECHA_INICIO into DateTime.Today, so a missing start date
          /// looks like today; CNV_FECHA_FIN, CNV_FECHA_CORTE, CNV_FECHA_CREA and
          /// CNV_FECHA_MODIFICA are read the same way.
          /// </summary>
          public DateTime CNV_FECHA_INI { get; set; }
          public string CNV_FECHA_INI_DESC { get; set; }
          public DateTime CNV_FECHA_FIN { get; set; }
          public string CNV_FECHA_FIN_DESC { get; set; }
          public DateTime CNV_FECHA_CORTE { get; set; }
          public string CNV_FECHA_CORTE_DESC { get; set; }
          /// <summary>
          /// CNV_SUM_CUPO, CNV_COUNT_SALDO and CNV_FLAG_PAGADO are filled by funMake but sent by
          /// neither funInsert nor funUpdate.
          /// </summary>
          public decimal CNV_SUM_CUPO { get; set; }
          public string CNV_SUM_CUPO_DESC { get; set; }
          public int CNV_COUNT_SALDO { get; set; }
          public int CNV_FLAG_PAGADO { get; set; }//num 0 = pendiente; num 1 = pagado
          public string CNV_USUARIO_CREA { get; set; }
          public DateTime CNV_FECHA_CREA { get; set; }
          public string CNV_USUARIO_MODIFICA { get; set; }
          public DateTime CNV_FECHA_MODIFICA { get; set; }
          public int BRK_ID { get; set; }
          public int CNV_FLAG_DSCT_PRD { get; set; }
          public int CNV_TIPO_DESCUENTO { get; set; }
          public decimal CNV_VALOR_DESCUENTO { get; set; }
          public decimal CNV_VALOR_FIJO { get; set; }
          public int CNV_TIPO_FIJO { get; set; }
          public int CNV_TIPO_CLI_FIJO { get; set; }
          public string CNV_DIAGNOSTICO { get; set; }
          public string CNV_DOCUMENTOS { get; set; }
          public int CNV_FLAG_RECETA { get; set; }
          public string BRK_NOMBRE { get; set; }
          public int CNV_FLAG_TIPO_SALDO { get; set; }
          public decimal CNV_VALOR_DESCUENTO_EMPRESA { get; set; }
          public decimal CNV_VALOR_DESCUENTO_BENEFICIARIO { get; set; }
          public string CNV_TIPO_CXC { get; set; }

          #endregion

          #region Listados

          /// <summary>
          /// Unlike the other listings, this one takes its filters as arguments and passes each
          /// nullable value as given. Rows map through funMake and are then sorted newest
          /// CNV_FECHA_MODIFICA first. Because NULL dates become today, rows on days 3, NULL and 5
          /// of a month, read on day 10, come out as the NULL row, then day 5, then day 3;
          /// OrderByDescending is stable, so equal dates keep reader order.
          /// </summary>
          public List<clsConvenio> funSelectConvenios(DateTime? fechaIni, DateTime? fechaFin, int? estado, int? tipo, int? clienteId)
          {
                var lstRetorno = new List<clsConvenio>();

                // The array length is fixed up front; the index starts at -1 and is incremented
                // before each assignment, so the first parameter lands in slot 0.
                var listParam = new SqlParameter[7];

                int index = -1;

                index++;
                listParam[index] = new SqlParameter("@varSentencia", "SELECT");

                index++;
                listParam[index] = new SqlParameter("@datFechaIni", fechaIni);

                index++;
                listParam[index] = new SqlParameter("@datFechaFin", fechaFin);

                index++;
                listParam[index] = new SqlParameter("@intEstado", estado);

                index++;
                listParam[index] = new SqlParameter("@intTipoId", tipo);

                index++;
                listParam[index] = new SqlParameter("@intClienteId", clienteId);

                // The using block disposes the reader even if funMake throws partway through the
                // loop, for example on a NULL in a column it converts without a DBNull check.
                using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, listParam))
                {
                    while (sdrReader.Read())
                    {
                        // Each row becomes a new object.
                        lstRetorno.Add(funMake(sdrReader));
                    }
                }

                // ToList builds a new sorted list; lstRetorno itself stays in reader order.
                return lstRetorno.OrderByDescending(x => x.CNV_FECHA_MODIFICA).ToList();
          }

          /// <summary>
          /// Reads EMP_ID and TER_ID from this instance, so set both first; rows map through
          /// funMake and keep reader order, without the date sort done in funSelectConvenios.
          /// </summary>
          public List<clsConvenio> funSelectConveniosCliente()
          {
                var lstRetorno = new List<clsConvenio>();

                var listParam = new SqlParameter[3];

                int index = -1;

                index++;
                listParam[index] = new SqlParameter("@varSentencia", "SELECT CONV CLI");

                index++;
                listParam[index] = new SqlParameter("@intEmpId", EMP_ID);

                index++;
                listParam[index] = new SqlParameter("@intClienteId", TER_ID);


                using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, listParam))
                {
                    while (sdrReader.Read())
                    {
                        lstRetorno.Add(funMake(sdrReader));
                    }
                }

                return lstRetorno;
          }

          /// <summary>
          /// Sends EMP_ID only and maps rows with funMakeAlerta, so each result carries just the
          /// nine columns that mapper reads; every other property keeps its type default (0, null
          /// or DateTime.MinValue), not the today or empty-string defaults funMake uses.
          /// </summary>
          public List<clsConvenio> funSelectPendientes()
          {
                var lstRetorno = new List<clsConvenio>();

                var listParam = new SqlParameter[3];

                int index = -1;

                index++;
                listParam[index] = new SqlParameter("@varSentencia", "SELECT_CONV_PENDIENTES");

                index++;
                listParam[index] = new SqlParameter("@intEmpId", EMP_ID);

                using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, listParam))
                {
                    while (sdrReader.Read())
                    {
                        lstRetorno.Add(funMakeAlerta(sdrReader));
                    }
                }

                return lstRetorno;
          }

          /// <summary>
          /// Sends EMP_ID and maps rows with funMakeTerceroCombo, so each result carries only
          /// TER_ID and a name in CNV_DESCRIPCION, with every other property at its type default.
          /// </summary>
          public List<clsConvenio> funSelectConveniosTerceroActivos()
          {
                var lstRetorno = new List<clsConvenio>();

                var listParam = new SqlParameter[3];

                int index = -1;

                index++;
                listParam[index] = new SqlParameter("@varSentencia", "SELECT_TER_ACTIVOS");

                index++;
                listParam[index] = new SqlParameter("@intEmpId", EMP_ID);

                using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, listParam))
                {
                    while (sdrReader.Read())
                    {
                        lstRetorno.Add(funMakeTerceroCombo(sdrReader));
                    }
                }

                return lstRetorno;
          }

          /// <summary>
          /// Sends CNV_ID from this instance and returns the scalar as a decimal; a null scalar
          /// becomes 0 through Convert.ToDecimal, while DBNull would throw InvalidCastException.
          /// </summary>
          public decimal funSelectCupoMensual()
          {
                var decResult = new decimal(0);

                var listParam = new SqlParameter[23];

                int index = -1;

                index++;
                listParam[index] = new SqlParameter("@varSentencia", "SELECT_CUPO_MENSUAL");

                index++;
                listParam[index] = new SqlParameter("@intId", CNV_ID);

                decResult = Convert.ToDecimal(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, listParam));

                return decResult;
          }

          /// <summary>
          /// Takes the agreement id as an argument rather than reading CNV_ID; a null scalar
          /// converts to 0.
          /// </summary>
          public int funSelectHistoryConvenio(int intIdConvenio)
          {
                int intRetorno = 0;

                var listParam = new SqlParameter[2];

                int index = -1;

                index++;
                listParam[index] = new SqlParameter("@varSentencia", "SELECT_HISTORY_CONVENIO");

                index++;
                listParam[index] = new SqlParameter("@intId", intIdConvenio);

                intRetorno = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, listParam));

                return intRetorno;
          }

         #endregion

          #region Operaciones

          /// <summary>
          /// Deletes by the id argument and returns the scalar as an int, null giving 0; no check
          /// is made on that value here.
          /// </summary>
          public int funDelete(int intIdConvenio)
          {
                int intRetorno = 0;

                var listParam = new SqlParameter[2];

                int index = -1;

                index++;
                listParam[index] = new SqlParameter("@varSentencia", "DELETE_CONVENIO");

                index++;
                listParam[index] = new SqlParameter("@intId", intIdConvenio);

                intRetorno = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, listParam));

                return intRetorno;
          }

          /// <summary>
          /// Sends every writable property of this instance from EMP_ID through CNV_TIPO_CXC, but
          /// not CNV_ID, and returns the scalar as an int. The three dates go out as SQL datetime,
          /// so they must be set: a default DateTime.MinValue lies outside that type's range and
          /// the call fails.
          /// </summary>
          public int funInsert()
          {
                int intRetorno = 0;

                // There are 27 slots for 27 parameters, with the index running from 0 to 26;
                // adding a parameter without enlarging the array throws IndexOutOfRangeException.
                var listParam = new SqlParameter[27];

                int index = -1;

                index++;
                listParam[index] = new SqlParameter("@varSentencia", "INSERT");

                index++;
                listParam[index] = new SqlParameter("@intEmpId", EMP_ID);

                index++;
                listParam[index] = new SqlParameter("@intClienteId", TER_ID);

                index++;
                listParam[index] = new SqlParameter("@intTipoId", TCO_ID);

                index++;
                listParam[index] = new SqlParameter("@decPorcEmp", PTJE_EMP);

                index++;
                listParam[index] = new SqlParameter("@decPorcCli", PTJE_BEN);

                index++;
                listParam[index] = new SqlParameter("@intDiasPlazo", CNV_PLAZO_DIAS);

                index++;
                listParam[index] = new SqlParameter("@datFechaIni", CNV_FECHA_INI);

                index++;
                listParam[index] = new SqlParameter("@datFechaFin", CNV_FECHA_FIN);

                index++;
                listParam[index] = new SqlParameter("@varUsuario", CNV_USUARIO_CREA);

                index++;
                listParam[index] = new SqlParameter("@varDescripcion", CNV_DESCRIPCION);

                index++;
                listParam[index] = new SqlParameter("@intEstado", CNV_ESTADO);

                index++;
                listParam[index] = new SqlParameter("@datFechaCorte", CNV_FECHA_CORTE);

                index++;
                listParam[index] = new SqlParameter("@intBrokerId", BRK_ID);

                index++;
                listParam[index] = new SqlParameter("@intFlagDsctPrd", CNV_FLAG_DSCT_PRD);

                index++;
                listParam[index] = new SqlParameter("@intTipoDescuento", CNV_TIPO_DESCUENTO);

                index++;
                listParam[index] = new SqlParameter("@decDescuento", CNV_VALOR_DESCUENTO);

                index++;
                listParam[index] = new SqlParameter("@decMontoFijo", CNV_VALOR_FIJO);

                index++;
                listParam[index] = new SqlParameter("@intTipoFijo", CNV_TIPO_FIJO);

                index++;
                listParam[index] = new SqlParameter("@intTipoCliFijo", CNV_TIPO_CLI_FIJO);

                index++;
                listParam[index] = new SqlParameter("@varDiagnostico", CNV_DIAGNOSTICO);

                index++;
                listParam[index] = new SqlParameter("@varDocumento", CNV_DOCUMENTOS);

                index++;
                listParam[index] = new SqlParameter("@intFlagReceta", CNV_FLAG_RECETA);

                index++;
                listParam[index] = new SqlParameter("@intTipoSaldo", CNV_FLAG_TIPO_SALDO);

                index++;
                listParam[index] = new SqlParameter("@decDescuentoBenef", CNV_VALOR_DESCUENTO_BENEFICIARIO);

                index++;
                listParam[index] = new SqlParameter("@decDescuentoEmpr", CNV_VALOR_DESCUENTO_EMPRESA);

                index++;
                listParam[index] = new SqlParameter("@varTipoCXC", CNV_TIPO_CXC);

                intRetorno = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, listParam));

                return intRetorno;
          }

          /// <summary>
          /// Id and user come from the arguments rather than from the instance, and the scalar is
          /// returned as an int.
          /// </summary>
          public int funUpdateProductoConvenio(int intIdConvenio, string strUsuario)
          {
                int intRetorno = 0;

                var listParam = new SqlParameter[3];

                int index = -1;

                index++;
                listParam[index] = new SqlParameter("@varSentencia", "UPDATE_PRODUCTO_CNV");

                index++;
                listParam[index] = new SqlParameter("@intId", intIdConvenio);

                index++;
                listParam[index] = new SqlParameter("@varUsuario", strUsuario);

                intRetorno = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, listParam));

                return intRetorno;
          }

          public int funUpdateSaldos(int intIdConvenio, string strUsuario)
          {
                int intRetorno = 0;

                var listParam = new SqlParameter[3];

                int index = -1;

                index++;
                listParam[index] = new SqlParameter("@varSentencia", "UPDATE_RESET_SALDOS");

                index++;
                listParam[index] = new SqlParameter("@intId", intIdConvenio);

                index++;
                listParam[index] = new SqlParameter("@varUsuario", strUsuario);

                intRetorno = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, listParam));

                return intRetorno;
          }
         
          public int funUpdate()
          {
                int intRetorno = 0;

                var listParam = new SqlParameter[28];

                int index = -1;

                index++;
                listParam[index] = new SqlParameter("@varSentencia", "UPDATE");

                index++;
                listParam[index] = new SqlParameter("@intId", CNV_ID);

                index++;
                listParam[index] = new SqlParameter("@intEmpId", EMP_ID);

                index++;
                listParam[index] = new SqlParameter("@intClienteId", TER_ID);

                index++;
                listParam[index] = new SqlParameter("@intTipoId", TCO_ID);

                index++;
                listParam[index] = new SqlParameter("@decPorcEmp", PTJE_EMP);

                index++;
                listParam[index] = new SqlParameter("@decPorcCli", PTJE_BEN);

                index++;
                listParam[index] = new SqlParameter("@intDiasPlazo", CNV_PLAZO_DIAS);

                index++;
                listParam[index] = new SqlParameter("@datFechaIni", CNV_FECHA_INI);

                index++;
                listParam[index] = new SqlParameter("@datFechaFin", CNV_FECHA_FIN);

                index++;
                // @varUsuario carries CNV_USUARIO_CREA here, as in funInsert, and
                // CNV_USUARIO_MODIFICA is not sent.
                listParam[index] = new SqlParameter("@varUsuario", CNV_USUARIO_CREA);

                index++;
                listParam[index] = new SqlParameter("@varDescripcion", CNV_DESCRIPCION);

                index++;
                listParam[index] = new SqlParameter("@intEstado", CNV_ESTADO);

                index++;
                listParam[index] = new SqlParameter("@datFechaCorte", CNV_FECHA_CORTE);

                index++;
                listParam[index] = new SqlParameter("@intBrokerId", BRK_ID);

                index++;
                listParam[index] = new SqlParameter("@intFlagDsctPrd", CNV_FLAG_DSCT_PRD);

                index++;
                listParam[index] = new SqlParameter("@intTipoDescuento", CNV_TIPO_DESCUENTO);

                index++;
                listParam[index] = new SqlParameter("@decDescuento", CNV_VALOR_DESCUENTO);

                index++;
                listParam[index] = new SqlParameter("@decMontoFijo", CNV_VALOR_FIJO);

                index++;
                listParam[index] = new SqlParameter("@intTipoFijo", CNV_TIPO_FIJO);

                index++;
                listParam[index] = new SqlParameter("@intTipoCliFijo", CNV_TIPO_CLI_FIJO);

                index++;
                listParam[index] = new SqlParameter("@varDiagnostico", CNV_DIAGNOSTICO);

                index++;
                listParam[index] = new SqlParameter("@varDocumento", CNV_DOCUMENTOS);

                index++;
                listParam[index] = new SqlParameter("@intFlagReceta", CNV_FLAG_RECETA);

                index++;
                listParam[index] = new SqlParameter("@intTipoSaldo", CNV_FLAG_TIPO_SALDO);

                index++;
                listParam[index] = new SqlParameter("@decDescuentoBenef", CNV_VALOR_DESCUENTO_BENEFICIARIO);

                index++;
                listParam[index] = new SqlParameter("@decDescuentoEmpr", CNV_VALOR_DESCUENTO_EMPRESA);

                index++;
                listParam[index] = new SqlParameter("@varTipoCXC", CNV_TIPO_CXC);

                intRetorno = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, listParam));

                return intRetorno;
          }

          /// <summary>
          /// Uses CNV_ID and EMP_ID from this instance and, like funUpdate, returns the NonQuery
          /// result converted to an int.
          /// </summary>
          public int funUpdateEstadoCarga()
          {
              int intRetorno = 0;

              var listParam = new SqlParameter[3];

              int index = -1;

              index++;
              listParam[index] = new SqlParameter("@varSentencia", "UPDATE CARGA");

              index++;
              listParam[index] = new SqlParameter("@intId", CNV_ID);

              index++;
              listParam[index] = new SqlParameter("@intEmpId", EMP_ID);

              intRetorno = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, listParam));

              return intRetorno;
          }

          /// <summary>
          /// Reads EMP_ID, CNV_ID and CNV_USUARIO_MODIFICA from the instance and reports success
          /// only when the scalar is exactly 1: a 1 gives true, while 0, 2 or a null scalar
          /// (converted to 0) give false.
          /// </summary>
          public bool funResetSaldosConvenio()
          {
              int intResult = 0;

              var listParam = new SqlParameter[4];

              int index = -1;

              index++;
              listParam[index] = new SqlParameter("@varSentencia", "REINICIO_SALDO_CONV");

              index++;
              listParam[index] = new SqlParameter("@intEmpId", EMP_ID);

              index++;
              listParam[index] = new SqlParameter("@intId", CNV_ID);

              index++;
              listParam[index] = new SqlParameter("@varUsuario", CNV_USUARIO_MODIFICA);

              intResult = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, listParam));

              if (!intResult.Equals(1))
              {
                  return false;
              }

              return true;
          }
         
        #endregion

          #region Funciones Auxiliares

          /// <summary>
          /// The result set must contain every column named below, because a missing one makes the
          /// indexer throw IndexOutOfRangeException. TCO_ID, CNV_ID, TER_ID, CNV_EMP_ID and
          /// CNV_PLAZO_DIAS are converted without a DBNull check and must be non-NULL. For the
          /// rest, NULL becomes 0, an empty string or DateTime.Today, so a stored zero and a
          /// missing value look the same afterwards.
          /// </summary>
          private static clsConvenio funMake(SqlDataReader sdrReader)
          {
                var record = new clsConvenio
                {
                      TCO_ID = Convert.ToInt32(sdrReader["TCO_ID"]),                      
                      CNV_ID = Convert.ToInt32(sdrReader["CNV_ID"]),
                      TER_ID = Convert.ToInt32(sdrReader["TER_ID"]),
                      EMP_ID = Convert.ToInt32(sdrReader["CNV_EMP_ID"]),
                      PTJE_BEN = sdrReader["CNV_PTJE_CLI"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CNV_PTJE_CLI"]): 0,
                      PTJE_EMP = sdrReader["CNV_PTJE_EMP"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CNV_PTJE_EMP"]): 0,
                      CNV_FECHA_INI = sdrReader["CNV_FECHA_INICIO"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CNV_FECHA_INICIO"]) : DateTime.Today,
                      CNV_FECHA_FIN = sdrReader["CNV_FECHA_FIN"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CNV_FECHA_FIN"]): DateTime.Today,                                                     
                      CNV_PLAZO_DIAS = Convert.ToInt32(sdrReader["CNV_PLAZO_DIAS"]),
                      CNV_ESTADO = sdrReader["CNV_ESTADO"] != DBNull.Value ? Convert.ToInt32(sdrReader["CNV_ESTADO"]) : 0,
                      CNV_USUARIO_CREA = sdrReader["CNV_USUARIO_CREA"] != DBNull.Value ? Convert.ToString(sdrReader["CNV_USUARIO_CREA"]) : "",
                      CNV_FECHA_CREA = sdrReader["CNV_FECHA_CREA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CNV_FECHA_CREA"]) : DateTime.Today,
                      CNV_USUARIO_MODIFICA = sdrReader["CNV_USUARIO_MODIFICA"] != DBNull.Value ? Convert.ToString(sdrReader["CNV_USUARIO_MODIFICA"]) : "",
                      CNV_FECHA_MODIFICA = sdrReader["CNV_FECHA_MODIFICA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CNV_FECHA_MODIFICA"]) : DateTime.Today,
                      TER_IDENT = sdrReader["TER_IDENT"] != DBNull.Value ? Convert.ToString(sdrReader["TER_IDENT"]) : "",
                      CNV_DESCRIPCION = sdrReader["CNV_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["CNV_DESCRIPCION"]) : "",
                      CNV_FLAG_PAGADO = sdrReader["CNV_FLAG_PAGADO"] != DBNull.Value ? Convert.ToInt32(sdrReader["CNV_FLAG_PAGADO"]) : 0,
                      CNV_COUNT_SALDO = sdrReader["CNV_COUNT_SALDO"] != DBNull.Value ? Convert.ToInt32(sdrReader["CNV_COUNT_SALDO"]) : 0,
                      CNV_SUM_CUPO = sdrReader["CNV_SUM_CUPO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CNV_SUM_CUPO"]): 0,
                      CNV_FECHA_CORTE = sdrReader["CNV_FECHA_CORTE"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CNV_FECHA_CORTE"]): DateTime.Today,
                      BRK_ID = sdrReader["CNV_BRK_ID"] != DBNull.Value ? Convert.ToInt32(sdrReader["CNV_BRK_ID"]) : 0,
                      CNV_FLAG_DSCT_PRD = sdrReader["CNV_FLAG_DSCT_PRD"] != DBNull.Value ? Convert.ToInt32(sdrReader["CNV_FLAG_DSCT_PRD"]) : 0,
                      CNV_TIPO_DESCUENTO = sdrReader["CNV_TIPO_DESCUENTO"] != DBNull.Value ? Convert.ToInt32(sdrReader["CNV_TIPO_DESCUENTO"]) : 0,
                      CNV_TIPO_FIJO = sdrReader["CNV_TIPO_FIJO"] != DBNull.Value ? Convert.ToInt32(sdrReader["CNV_TIPO_FIJO"]) : 0,
                      CNV_TIPO_CLI_FIJO = sdrReader["CNV_TIPO_CLI_FIJO"] != DBNull.Value ? Convert.ToInt32(sdrReader["CNV_TIPO_CLI_FIJO"]) : 0,
                      CNV_FLAG_RECETA = sdrReader["CNV_FLAG_RECETA"] != DBNull.Value ? Convert.ToInt32(sdrReader["CNV_FLAG_RECETA"]) : 0,
                      CNV_DIAGNOSTICO = sdrReader["CNV_DIAGNOSTICO"] != DBNull.Value ? Convert.ToString(sdrReader["CNV_DIAGNOSTICO"]) : "",
                      CNV_DOCUMENTOS = sdrReader["CNV_DOCUMENTOS"] != DBNull.Value ? Convert.ToString(sdrReader["CNV_DOCUMENTOS"]) : "",
                      CNV_VALOR_DESCUENTO = sdrReader["CNV_VALOR_DESCUENTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CNV_VALOR_DESCUENTO"]) : 0,
                      CNV_VALOR_FIJO = sdrReader["CNV_VALOR_FIJO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CNV_VALOR_FIJO"]) : 0,
                      BRK_NOMBRE = sdrReader["BRK_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["BRK_NOMBRE"]) : "",
                      CNV_FLAG_TIPO_SALDO = sdrReader["CNV_FLAG_TIPO_SALDO"] != DBNull.Value ? Convert.ToInt32(sdrReader["CNV_FLAG_TIPO_SALDO"]) : 0,
                      CNV_VALOR_DESCUENTO_BENEFICIARIO = sdrReader["CNV_VALOR_DESCUENTO_BENEFICIARIO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CNV_VALOR_DESCUENTO_BENEFICIARIO"]) : 0,
                      CNV_VALOR_DESCUENTO_EMPRESA = sdrReader["CNV_VALOR_DESCUENTO_EMPRESA"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CNV_VALOR_DESCUENTO_EMPRESA"]) : 0,
                      CNV_TIPO_CXC = sdrReader["CNV_TIPO_CXC"] != DBNull.Value ? Convert.ToString(sdrReader["CNV_TIPO_CXC"]) : ""
                 };

                return record;
          }

          /// <summary>
          /// Reads nine columns, of which only CNV_ID and TCO_ID must be non-NULL; unlike funMake,
          /// it tolerates a NULL CNV_PLAZO_DIAS and reads it as 0.
          /// </summary>
          private static clsConvenio funMakeAlerta(SqlDataReader sdrReader)
          {
              var record = new clsConvenio
              {
                  CNV_ID = Convert.ToInt32(sdrReader["CNV_ID"]),
                  TCO_ID = Convert.ToInt32(sdrReader["TCO_ID"]),
                  TER_IDENT = sdrReader["TER_IDENT"] != DBNull.Value ? Convert.ToString(sdrReader["TER_IDENT"]) : "",
                  CNV_DESCRIPCION = sdrReader["CNV_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["CNV_DESCRIPCION"]) : "",
                  CNV_FECHA_CORTE = sdrReader["CNV_FECHA_CORTE"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CNV_FECHA_CORTE"]) : DateTime.Today,
                  CNV_PLAZO_DIAS = sdrReader["CNV_PLAZO_DIAS"] != DBNull.Value ? Convert.ToInt32(sdrReader["CNV_PLAZO_DIAS"]) : 0,
                  BRK_NOMBRE = sdrReader["BRK_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["BRK_NOMBRE"]) : "",
                  PTJE_BEN = sdrReader["CNV_PTJE_CLI"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CNV_PTJE_CLI"]) : 0,
                  PTJE_EMP = sdrReader["CNV_PTJE_EMP"] != DBNull.Value ? Convert.ToDecimal(sdrReader["CNV_PTJE_EMP"]) : 0
              };

              return record;
          }

          /// <summary>
          /// Builds a two-field record: TER_ID, which must be non-NULL, and the TER_RAZONSOCIAL
          /// column copied into CNV_DESCRIPCION, which is empty when that column is NULL.
          /// </summary>
          private static clsConvenio funMakeTerceroCombo(SqlDataReader sdrReader)
          {
              var record = new clsConvenio
              {
                  TER_ID = Convert.ToInt32(sdrReader["TER_ID"]),
                  CNV_DESCRIPCION = sdrReader["TER_RAZONSOCIAL"] != DBNull.Value ? Convert.ToString(sdrReader["TER_RAZONSOCIAL"]) : ""
              };

              return record;
          }

          #endregion
    }
}
