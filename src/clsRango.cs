/*
 * Reads and writes commission range rows through one stored procedure, whose @varSentencia text
 * picks the operation: "SELECT", "INSERT" or "UPDATE". Callers set the needed properties on an
 * instance, then call a method. The method packs those properties into a positional SqlParameter
 * array and passes it to SqlData with the Constantes.BDD_PUNTO_VENTA connection. Reads build a
 * fresh clsRango for each result row through funMake, while writes return the integer that the
 * data layer reports.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System;
using Datos;

namespace ConvenioLogica
{
    public class clsRango
    {
        /// <summary>
        /// Every operation in this class goes through this one procedure, so a rename affects
        /// select, insert and update together.
        /// </summary>
        private const string strSP = "prc_ptv_mantenimiento_comision_rango";

        public int RNG_ID { get; set; }
        public int EMP_ID { get; set; }
        public int CMN_ID { get; set; }
        public string RNG_DESCRIPCION { get; set; }
        public string RNG_TIPO { get; set; }
        /// <summary>
        /// RNG_TIPO_DESC and the other _DESC properties are never filled by funMake or sent by a
        /// write here, so they stay null unless a caller sets them.
        /// </summary>
        public string RNG_TIPO_DESC { get; set; }
        public decimal RNG_MONTO_DESDE { get; set; }
        public decimal RNG_MONTO_HASTA { get; set; }
        public decimal RNG_MONTO_COMISION { get; set; }
        public string RNG_MONTO_DESDE_DESC { get; set; }
        public string RNG_MONTO_HASTA_DESC { get; set; }
        public string RNG_MONTO_COMISION_DESC { get; set; }
        public int RNG_ESTADO { get; set; }
        public string RNG_ESTADO_DESC { get; set; }
        public string RNG_USUARIO_CREA { get; set; }
        /// <summary>
        /// When the date column is null, funMake stores DateTime.Today, so a value of today at
        /// midnight does not prove the row was stamped.
        /// </summary>
        public DateTime RNG_FECHA_CREA { get; set; }
        public string RNG_USUARIO_MODIFICA { get; set; }
        public DateTime RNG_FECHA_MODIFICA { get; set; }

        public clsRango() { }

        /// <summary>
        /// Lists the ranges that match EMP_ID and CMN_ID, and returns an empty list rather than
        /// null when no rows come back.
        /// </summary>
        public List<clsRango> funSelect()
        {
            List<clsRango> pLstReturn = new List<clsRango>();
            // intOrden starts at -1 and is incremented before each assignment, so the three
            // parameters land at indexes 0, 1 and 2 of the seven slots.
            SqlParameter[] arrParam = new SqlParameter[7];
            int intOrden = -1;

            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varSentencia", "SELECT");
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intEmpId", EMP_ID);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intComisionId", CMN_ID);

            // The using block closes the reader even when funMake throws partway through, and in
            // that case the exception propagates and no list is returned.
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParam))
            {
                while (sdrReader.Read())
                {
                    pLstReturn.Add(funMake(sdrReader));
                }
            }

            return pLstReturn;
        }

        public int funUpdate()
        {
            int intReturn = 0;
            // All ten slots are filled (indexes 0 to 9), so one more parameter needs a larger
            // array or its assignment throws IndexOutOfRangeException.
            SqlParameter[] arrParam = new SqlParameter[10];
            int intOrden = -1;

            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varSentencia", "UPDATE");
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intId", RNG_ID);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intEmpId", EMP_ID);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varTipoRango", RNG_TIPO);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@decMontoDesde", RNG_MONTO_DESDE);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@decMontoHasta", RNG_MONTO_HASTA);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@decMontoComision", RNG_MONTO_COMISION);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intEstado", RNG_ESTADO);
            intOrden = intOrden + 1;
            // The creating user is what is sent as @varUsuario, and RNG_USUARIO_MODIFICA is not
            // sent.
            arrParam[intOrden] = new SqlParameter("@varUsuario", RNG_USUARIO_CREA);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varDescripcion", RNG_DESCRIPCION);

            intReturn = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));
            return intReturn;
        }

        /// <summary>
        /// Creates a range under CMN_ID and EMP_ID without sending RNG_ID. It returns the scalar
        /// converted to int, where Convert.ToInt32 gives 0 for null and throws on DBNull.
        /// </summary>
        public int funInsert()
        {
            int intReturn = 0;
            SqlParameter[] arrParam = new SqlParameter[10];
            int intOrden = -1;

            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varSentencia", "INSERT");
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intComisionId", CMN_ID);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varDescripcion", RNG_DESCRIPCION);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varTipoRango", RNG_TIPO);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@decMontoDesde", RNG_MONTO_DESDE);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@decMontoHasta", RNG_MONTO_HASTA);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@decMontoComision", RNG_MONTO_COMISION);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intEstado", RNG_ESTADO);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varUsuario", RNG_USUARIO_CREA);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intEmpId", EMP_ID);

            intReturn = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));
            return intReturn;
        }

        /// <summary>
        /// Builds one object from the current reader row. RNG_ID, CMN_ID and EMP_ID have no DBNull
        /// check, so a null in those columns makes Convert.ToInt32 throw. Other columns fall back
        /// to "", 0 or DateTime.Today. Column RNG_TIPO_RANGO feeds RNG_TIPO, and RNG_COMISION feeds
        /// RNG_MONTO_COMISION.
        /// </summary>
        private static clsRango funMake(SqlDataReader sdrReader)
        {
            return new clsRango
            {
                RNG_ID = Convert.ToInt32(sdrReader["RNG_ID"]),
                CMN_ID = Convert.ToInt32(sdrReader["CMN_ID"]),
                EMP_ID = Convert.ToInt32(sdrReader["EMP_ID"]),
                RNG_DESCRIPCION = sdrReader["RNG_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["RNG_DESCRIPCION"]) : "",
                RNG_TIPO = sdrReader["RNG_TIPO_RANGO"] != DBNull.Value ? Convert.ToString(sdrReader["RNG_TIPO_RANGO"]) : "",
                RNG_MONTO_DESDE = sdrReader["RNG_MONTO_DESDE"] != DBNull.Value ? Convert.ToDecimal(sdrReader["RNG_MONTO_DESDE"]) : 0,
                RNG_MONTO_HASTA = sdrReader["RNG_MONTO_HASTA"] != DBNull.Value ? Convert.ToDecimal(sdrReader["RNG_MONTO_HASTA"]) : 0,
                RNG_MONTO_COMISION = sdrReader["RNG_COMISION"] != DBNull.Value ? Convert.ToDecimal(sdrReader["RNG_COMISION"]) : 0,
                RNG_ESTADO = sdrReader["RNG_ESTADO"] != DBNull.Value ? Convert.ToInt32(sdrReader["RNG_ESTADO"]) : 0,
                RNG_USUARIO_CREA = sdrReader["RNG_USUARIO_CREA"] != DBNull.Value ? Convert.ToString(sdrReader["RNG_USUARIO_CREA"]) : "",
                RNG_FECHA_CREA = sdrReader["RNG_FECHA_CREA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["RNG_FECHA_CREA"]) : DateTime.Today,
                RNG_USUARIO_MODIFICA = sdrReader["RNG_USUARIO_MODIFICA"] != DBNull.Value ? Convert.ToString(sdrReader["RNG_USUARIO_MODIFICA"]) : "",
                RNG_FECHA_MODIFICA = sdrReader["RNG_FECHA_MODIFICA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["RNG_FECHA_MODIFICA"]) : DateTime.Today
            };
        }
    }
}
