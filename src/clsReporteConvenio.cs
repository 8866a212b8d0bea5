/*
 * Loads two kinds of agreement sales report rows and one promotion sales report from the
 * point-of-sale database, each through a stored procedure whose @varSentencia value picks the
 * query to run. clsReporteConvenio is both filter and row: a caller sets the filter properties on
 * one instance, calls a select method, and gets back a list of new instances that a matching
 * private mapper builds from the reader rows. clsRepVentasPromo does the same for promotions but
 * takes its filters as arguments of a static method. The mappers turn database nulls into empty
 * strings or zero.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System;
using Datos;

namespace ConvenioLogica
{
    /// <summary>
    /// The select methods read CNV_ID, FECHA_INI, FECHA_FIN, ESTADO, ULTIMO and USUARIO as filters,
    /// and the mappers fill the result properties. Any property a mapper does not set keeps its
    /// default, null for strings and 0 for numbers.
    /// </summary>
    public class clsReporteConvenio
    {
        private const string strSP = "prc_ptv_mantenimiento_convenio";

        public string CONVENIO { get; set; }
        public string PERIODO { get; set; }
        public string FECHA_INICIO { get; set; }
        public string EMPRESA { get; set; }
        public string REFERENCIA { get; set; }
        public string PRODUCTO { get; set; }
        public decimal MONTO_BEN { get; set; }
        public decimal MONTO_EMPRESA { get; set; }
        public decimal MONTO_TOTAL { get; set; }
        public string BENEFICIARIO { get; set; }
        public string FECHA { get; set; }
        public int CNV_ID { get; set; }
        /// <summary>
        /// Nullable, so either bound of the date range can be left unset before the value is handed
        /// to the procedure.
        /// </summary>
        public DateTime? FECHA_INI { get; set; }
        public DateTime? FECHA_FIN { get; set; }
        public int ESTADO { get; set; }
        public int ULTIMO { get; set; }
        public string USUARIO { get; set; }
        public string IDENTIFICACION { get; set; }
        public string PACIENTE { get; set; }
        public string COBERTURA { get; set; }
        public string TELEFONO { get; set; }
        public string HORA { get; set; }
        public string CIUDAD { get; set; }
        public string DIAG_CODIGO { get; set; }
        public string DIAGNOSTICO { get; set; }
        public string BRK_NOMBRE { get; set; }
        public string PRINCIPIO { get; set; }
        public int CANTIDAD { get; set; }
        public decimal PRECIO_UNITARIO { get; set; }

        /// <summary>
        /// Sends the user-report query with the date range, CNV_ID and USUARIO taken from this
        /// instance, so those properties must be set before the call. It returns one funMake row
        /// per reader row, or an empty list when the procedure returns no rows.
        /// </summary>
        public List<clsReporteConvenio> funSelectReporte()
        {
            List<clsReporteConvenio> pLstReturn = new List<clsReporteConvenio>();
            SqlParameter[] arrParam = new SqlParameter[6];
            // intOrden starts at -1 and is raised before each assignment, so the parameters fill
            // slots 0, 1, 2 and onward in the order written. The array size must cover every slot
            // used.
            int intOrden = -1;

            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varSentencia", "SELECT_CONV_VENTAS_USUARIO");
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@datFechaIni", FECHA_INI);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@datFechaFin", FECHA_FIN);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intId", CNV_ID);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varUsuario", USUARIO);

            // The using block disposes the reader once the loop ends, so all mapping has to happen
            // inside it. The returned objects keep only the converted values.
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
        /// Follows the pattern of funSelectReporte but runs the diagnostic query. It sends ESTADO
        /// and ULTIMO instead of USUARIO and maps rows through funMakeDiagnostico, which reads
        /// twelve more columns.
        /// </summary>
        public List<clsReporteConvenio> funSelectReporteDiagnostico()
        {
            List<clsReporteConvenio> pLstReturn = new List<clsReporteConvenio>();
            SqlParameter[] arrParam = new SqlParameter[6];
            int intOrden = -1;

            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varSentencia", "SELECT_CONV_VENTAS_DIAG");
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@datFechaIni", FECHA_INI);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@datFechaFin", FECHA_FIN);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intEstado", ESTADO);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intUltimo", ULTIMO);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intId", CNV_ID);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParam))
            {
                while (sdrReader.Read())
                {
                    pLstReturn.Add(funMakeDiagnostico(sdrReader));
                }
            }

            return pLstReturn;
        }

        /// <summary>
        /// Maps one row of the user report. Each column is looked up by name, so a result set that
        /// lacks any of these seven columns raises an error instead of giving a default. For
        /// example, a row with MONTO_BEN NULL and MONTO_TOTAL 25.50 yields MONTO_BEN 0 and
        /// MONTO_TOTAL 25.50.
        /// </summary>
        private static clsReporteConvenio funMake(SqlDataReader sdrReader)
        {
            return new clsReporteConvenio
            {
                FECHA = sdrReader["FECHA"] != DBNull.Value ? Convert.ToString(sdrReader["FECHA"]) : "",
                REFERENCIA = sdrReader["REFERENCIA"] != DBNull.Value ? Convert.ToString(sdrReader["REFERENCIA"]) : "",
                PRODUCTO = sdrReader["PRODUCTO"] != DBNull.Value ? Convert.ToString(sdrReader["PRODUCTO"]) : "",
                MONTO_BEN = sdrReader["MONTO_BEN"] != DBNull.Value ? Convert.ToDecimal(sdrReader["MONTO_BEN"]) : 0,
                MONTO_EMPRESA = sdrReader["MONTO_EMPRESA"] != DBNull.Value ? Convert.ToDecimal(sdrReader["MONTO_EMPRESA"]) : 0,
                MONTO_TOTAL = sdrReader["MONTO_TOTAL"] != DBNull.Value ? Convert.ToDecimal(sdrReader["MONTO_TOTAL"]) : 0,
                BENEFICIARIO = sdrReader["BENEFICIARIO"] != DBNull.Value ? Convert.ToString(sdrReader["BENEFICIARIO"]) : ""
            };
        }

        /// <summary>
        /// Reads the seven columns that funMake reads plus the patient, diagnosis and line-item
        /// columns. CANTIDAD and PRECIO_UNITARIO fall back to 0 on NULL, so a zero in the result
        /// can stand for either a stored zero or a missing value.
        /// </summary>
        private static clsReporteConvenio funMakeDiagnostico(SqlDataReader sdrReader)
        {
            return new clsReporteConvenio
            {
                FECHA = sdrReader["FECHA"] != DBNull.Value ? Convert.ToString(sdrReader["FECHA"]) : "",
                REFERENCIA = sdrReader["REFERENCIA"] != DBNull.Value ? Convert.ToString(sdrReader["REFERENCIA"]) : "",
                PRODUCTO = sdrReader["PRODUCTO"] != DBNull.Value ? Convert.ToString(sdrReader["PRODUCTO"]) : "",
                MONTO_EMPRESA = sdrReader["MONTO_EMPRESA"] != DBNull.Value ? Convert.ToDecimal(sdrReader["MONTO_EMPRESA"]) : 0,
                MONTO_TOTAL = sdrReader["MONTO_TOTAL"] != DBNull.Value ? Convert.ToDecimal(sdrReader["MONTO_TOTAL"]) : 0,
                MONTO_BEN = sdrReader["MONTO_BEN"] != DBNull.Value ? Convert.ToDecimal(sdrReader["MONTO_BEN"]) : 0,
                BENEFICIARIO = sdrReader["BENEFICIARIO"] != DBNull.Value ? Convert.ToString(sdrReader["BENEFICIARIO"]) : "",
                IDENTIFICACION = sdrReader["IDENTIFICACION"] != DBNull.Value ? Convert.ToString(sdrReader["IDENTIFICACION"]) : "",
                PACIENTE = sdrReader["PACIENTE"] != DBNull.Value ? Convert.ToString(sdrReader["PACIENTE"]) : "",
                COBERTURA = sdrReader["COBERTURA"] != DBNull.Value ? Convert.ToString(sdrReader["COBERTURA"]) : "",
                TELEFONO = sdrReader["TELEFONO"] != DBNull.Value ? Convert.ToString(sdrReader["TELEFONO"]) : "",
                HORA = sdrReader["HORA"] != DBNull.Value ? Convert.ToString(sdrReader["HORA"]) : "",
                CIUDAD = sdrReader["CIUDAD"] != DBNull.Value ? Convert.ToString(sdrReader["CIUDAD"]) : "",
                DIAG_CODIGO = sdrReader["DIAG_CODIGO"] != DBNull.Value ? Convert.ToString(sdrReader["DIAG_CODIGO"]) : "",
                DIAGNOSTICO = sdrReader["DIAGNOSTICO"] != DBNull.Value ? Convert.ToString(sdrReader["DIAGNOSTICO"]) : "",
                BRK_NOMBRE = sdrReader["BRK_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["BRK_NOMBRE"]) : "",
                PRINCIPIO = sdrReader["PRINCIPIO"] != DBNull.Value ? Convert.ToString(sdrReader["PRINCIPIO"]) : "",
                CANTIDAD = sdrReader["CANTIDAD"] != DBNull.Value ? Convert.ToInt32(sdrReader["CANTIDAD"]) : 0,
                PRECIO_UNITARIO = sdrReader["PRECIO_UNITARIO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["PRECIO_UNITARIO"]) : 0
            };
        }
    }

    /// <summary>
    /// Promotion sales report row. Unlike clsReporteConvenio it holds no filter state, because
    /// funSelect is static and takes the promotion id and the date bounds as arguments.
    /// </summary>
    public class clsRepVentasPromo
    {
        private const string strSP = "prc_ptv_mantenimiento_promocion";

        public string PRM_DESCRIPCION { get; set; }
        public int DDO_CANTIDAD { get; set; }
        public string PRD_DESCRIPCION { get; set; }
        public string MAR_DESCRIPCION { get; set; }
        public string DOC_DOCUMENTO_REFERENCIA { get; set; }
        public string TER_RAZONSOCIAL { get; set; }
        public string TER_IDENTIFICACION { get; set; }
        public string DOC_FECHA { get; set; }

        public clsRepVentasPromo() { }

        /// <summary>
        /// The date bounds are passed to the procedure as the caller's strings and are not
        /// converted to DateTime here. The method returns an empty list when no rows come back.
        /// </summary>
        public static List<clsRepVentasPromo> funSelect(int intIdPromo, string strFechaInicio, string strFechaFinal)
        {
            List<clsRepVentasPromo> pLstReturn = new List<clsRepVentasPromo>();
            SqlParameter[] arrParam = new SqlParameter[4];
            int intOrden = -1;

            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varSentencia", "SELECT_VENTAS_PROMO");
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intIdPromocion", intIdPromo);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@datFechaInicio", strFechaInicio);
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@datFechaFin", strFechaFinal);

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
        /// DDO_CANTIDAD is the one column read without a DBNull check. Convert.ToInt32 throws on
        /// DBNull, so the query must return a value for it in every row.
        /// </summary>
        private static clsRepVentasPromo funMake(SqlDataReader sdrReader)
        {
            return new clsRepVentasPromo
            {
                PRM_DESCRIPCION = sdrReader["PRM_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PRM_DESCRIPCION"]) : "",
                DDO_CANTIDAD = Convert.ToInt32(sdrReader["DDO_CANTIDAD"]),
                PRD_DESCRIPCION = sdrReader["PRD_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_DESCRIPCION"]) : "",
                MAR_DESCRIPCION = sdrReader["MAR_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["MAR_DESCRIPCION"]) : "",
                DOC_DOCUMENTO_REFERENCIA = sdrReader["DOC_DOCUMENTO_REFERENCIA"] != DBNull.Value ? Convert.ToString(sdrReader["DOC_DOCUMENTO_REFERENCIA"]) : "",
                TER_RAZONSOCIAL = sdrReader["TER_RAZONSOCIAL"] != DBNull.Value ? Convert.ToString(sdrReader["TER_RAZONSOCIAL"]) : "",
                TER_IDENTIFICACION = sdrReader["TER_IDENTIFICACION"] != DBNull.Value ? Convert.ToString(sdrReader["TER_IDENTIFICACION"]) : "",
                DOC_FECHA = sdrReader["DOC_FECHA"] != DBNull.Value ? Convert.ToString(sdrReader["DOC_FECHA"]) : ""
            };
        }
    }
}
