/*
 * Reads and writes saldo rows, each keyed by EMP_ID, CNV_ID and a TER_ID sent as @intClienteId,
 * through one stored procedure whose @varSentencia text picks the operation. Callers set those
 * keys on an instance before calling, except funUpdateEstado, which uses SCN_ID instead. The read
 * methods turn result rows into clsSaldo objects through funMake. The write methods return the
 * integer that SqlData reports. Dates come back as strings rather than DateTime values.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System;
using Datos;

namespace ConvenioLogica
{
    public class clsSaldo
    {
        private const string strSP = "prc_ptv_mantenimiento_convenio";

        public int SCN_ID { get; set; }
        /// <summary>
        /// CNV_ID and EMP_ID are sent by the queries but never set by funMake, so objects returned
        /// by the reads carry 0 in them.
        /// </summary>
        public int CNV_ID { get; set; }
        public int EMP_ID { get; set; }
        public int TER_ID { get; set; }
        public string TER_IDENT { get; set; }
        public int SCN_ESTADO { get; set; }
        /// <summary>
        /// The _DESC properties are neither filled by funMake nor sent by a write, so they stay
        /// null unless a caller sets them.
        /// </summary>
        public string SCN_ESTADO_DESC { get; set; }
        public decimal SCN_CUPO { get; set; }
        public string SCN_CUPO_DESC { get; set; }
        public decimal SCN_SALDO { get; set; }
        public string SCN_SALDO_DESC { get; set; }
        public string SCN_USUARIO_CREA { get; set; }
        /// <summary>
        /// funMake fills these date strings with Convert.ToString, which formats a DateTime column
        /// in the current culture and turns a null column into an empty string.
        /// </summary>
        public string SCN_FECHA_CREA { get; set; }
        public string SCN_USUARIO_MODIFICA { get; set; }
        public string SCN_FECHA_MODIFICA { get; set; }
        public string SCN_FECHA_PROCESO { get; set; }

        /// <summary>
        /// Lists every saldo row for CNV_ID under EMP_ID, and returns an empty list rather than
        /// null when nothing matches.
        /// </summary>
        public List<clsSaldo> funSelectSaldos()
        {

            List<clsSaldo> pLstReturn = new List<clsSaldo>();
            SqlParameter[] arrParam = new SqlParameter[7];
            int intOrden = -1;

            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varSentencia", "SELECT SALDOS");
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intEmpId", EMP_ID);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intId", CNV_ID);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParam))
            {
                while (sdrReader.Read())
                {
                    pLstReturn.Add(funMake(sdrReader));
                }
            }

            return pLstReturn;
        }

        /// <summary>
        /// Fetches the row for one TER_ID and reads only the first row returned. With no row, the
        /// result is a new clsSaldo with default values, so a missing row shows as SCN_ID 0 rather
        /// than a null reference.
        /// </summary>
        public clsSaldo funSelectSaldo()
        {

            clsSaldo pObjReturn = new clsSaldo();
            SqlParameter[] arrParam = new SqlParameter[7];
            int intOrden = -1;

            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varSentencia", "SELECT SALDO");
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intEmpId", EMP_ID);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intId", CNV_ID);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intClienteId", TER_ID);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParam))
            {
                if (sdrReader.Read())
                {
                    pObjReturn = funMake(sdrReader);
                }
            }

            return pObjReturn;
        }

        public int funInsert()
        {
            int intReturn = 0;
            // All eight slots are used (indexes 0 to 7), so a ninth parameter needs a larger
            // array.
            SqlParameter[] arrParam = new SqlParameter[8];
            int intOrden = -1;

            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varSentencia", "INSERT SALDO");
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intEmpId", EMP_ID);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intClienteId", TER_ID);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@decCupo", SCN_CUPO);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@decSaldo", SCN_CUPO);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intEstado", SCN_ESTADO);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varUsuario", SCN_USUARIO_CREA);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intId", CNV_ID);

            intReturn = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));
            return intReturn;
        }

        /// <summary>
        /// Updates the row picked by CNV_ID and TER_ID, sending the same eight values as the
        /// insert, and returns the NonQuery result as int.
        /// </summary>
        public int funUpdateSaldo()
        {
            int intReturn = 0;
            SqlParameter[] arrParam = new SqlParameter[8];
            int intOrden = -1;

            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varSentencia", "UDPATE SALDO");
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intEmpId", EMP_ID);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@decCupo", SCN_CUPO);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@decSaldo", SCN_CUPO);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intEstado", SCN_ESTADO);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varUsuario", SCN_USUARIO_CREA);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intId", CNV_ID);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intClienteId", TER_ID);

            intReturn = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));
            return intReturn;
        }

        /// <summary>
        /// Changes one row picked by SCN_ID, so the instance needs an SCN_ID such as one obtained
        /// from funSelectSaldos or funSelectSaldo. It sends SCN_USUARIO_MODIFICA as the user and
        /// also passes SCN_CUPO.
        /// </summary>
        public int funUpdateEstado()
        {
            int intReturn = 0;
            SqlParameter[] arrParam = new SqlParameter[8];
            int intOrden = -1;

            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varSentencia", "UPDATE ESTADO");
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intEmpId", EMP_ID);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intEstado", SCN_ESTADO);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varUsuario", SCN_USUARIO_MODIFICA);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@decCupo", SCN_CUPO);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intId", SCN_ID);

            intReturn = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));
            return intReturn;
        }

        /// <summary>
        /// SCN_ID and TER_ID have no DBNull check, so Convert.ToInt32 throws when either is null.
        /// Numbers default to 0 and text to "". Each named column must be in the result set,
        /// because the reader indexer throws IndexOutOfRangeException for an unknown name.
        /// </summary>
        private static clsSaldo funMake(SqlDataReader sdrReader)
        {
            return new clsSaldo
            {
                SCN_ID = Convert.ToInt32(sdrReader["SCN_ID"]),
                TER_ID = Convert.ToInt32(sdrReader["TER_ID"]),
                SCN_CUPO = sdrReader["SCN_CUPO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["SCN_CUPO"]) : 0,
                SCN_SALDO = sdrReader["SCN_SALDO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["SCN_SALDO"]) : 0,
                SCN_ESTADO = sdrReader["SCN_ESTADO"] != DBNull.Value ? Convert.ToInt32(sdrReader["SCN_ESTADO"]) : 0,
                SCN_USUARIO_CREA = sdrReader["SCN_USUARIO_CREA"] != DBNull.Value ? Convert.ToString(sdrReader["SCN_USUARIO_CREA"]) : "",
                SCN_FECHA_CREA = sdrReader["SCN_FECHA_CREA"] != DBNull.Value ? Convert.ToString(sdrReader["SCN_FECHA_CREA"]) : "",
                SCN_USUARIO_MODIFICA = sdrReader["SCN_USUARIO_MODIFICA"] != DBNull.Value ? Convert.ToString(sdrReader["SCN_USUARIO_MODIFICA"]) : "",
                SCN_FECHA_MODIFICA = sdrReader["SCN_FECHA_MODIFICA"] != DBNull.Value ? Convert.ToString(sdrReader["SCN_FECHA_MODIFICA"]) : "",
                SCN_FECHA_PROCESO = sdrReader["SCN_FECHA_PROCESO"] != DBNull.Value ? Convert.ToString(sdrReader["SCN_FECHA_PROCESO"]) : "",
                TER_IDENT = sdrReader["TER_IDENT"] != DBNull.Value ? Convert.ToString(sdrReader["TER_IDENT"]) : ""
            };
        }
    }
}
