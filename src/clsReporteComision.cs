/*
 * Reads commission report rows, as a summary or a detailed list, from the same stored procedure
 * used for commission maintenance. The caller sets the filter properties, then calls
 * funReporteTotal or funReporteDetallado. Each result row becomes a new instance built by funMake
 * or funMakeDetalle, so the same properties act as filters on the way in and as row values on the
 * way out.
 */
using System;
using System.Collections.Generic;
using Datos;
using System.Data.SqlClient;

namespace ConvenioLogica
{
   public class clsReporteComision
    {
        const String strSP = "prc_ptv_mantenimiento_comision";
        #region Declaracion
        /// <summary>
        /// CMN_ID, MAR_ID, TER_ID and PROV_TER_ID act only as filters; neither builder fills them
        /// from rows.
        /// </summary>
        public int? CMN_ID { get; set; }
        public int EMP_ID { get; set; }
        public int? MAR_ID { get; set; }
        public int? TER_ID { get; set; }
        public int? PROV_TER_ID { get; set; }
        public String PRO_NOMBRE { get; set; }
        public String MAR_NOMBRE { get; set; }
        public DateTime CCT_FECHA_PROCESO { get; set; }
        public String CMN_DESCRIPCION { get; set; }
        public String TER_DESCRIPCION { get; set; }
        public String PRD_DESCRIPCION { get; set; }
        public Decimal DCT_MONTO_VENTAS { get; set; }
        public Decimal DCT_MONTO_COMISION { get; set; }
        #endregion
        /// <summary>
        /// Summary report filtered by company, commission, third party and date. Each row carries
        /// brand, third party, product and the sales and commission amounts.
        /// </summary>
        public List<clsReporteComision> funReporteTotal()
        {
            List<clsReporteComision> oComisiones = new List<clsReporteComision>();

            SqlParameter[] aParam = new SqlParameter[7];

            Int32 i = -1;
            i += 1;
            aParam[i] = new SqlParameter("@varSentencia", "REPORTE_COMISIONES_TOTAL");
            i += 1;
            aParam[i] = new SqlParameter("@intEmpId", EMP_ID);
            i += 1;
            aParam[i] = new SqlParameter("@intId", CMN_ID);
            i += 1;
            aParam[i] = new SqlParameter("@intTerceroId", TER_ID);
            i += 1;
            aParam[i] = new SqlParameter("@datFechaEfectiva", CCT_FECHA_PROCESO);
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, aParam))
            {
                while (sdrReader.Read())
                {
                    oComisiones.Add(funMake(sdrReader));
                }
            }
            return oComisiones;
        }
        public List<clsReporteComision> funReporteDetallado()
        {
            List<clsReporteComision> oComisiones = new List<clsReporteComision>();

            SqlParameter[] aParam = new SqlParameter[7];

            Int32 i = -1;
            i += 1;
            aParam[i] = new SqlParameter("@varSentencia", "REPORTE_COMISIONES_DETALLE");
            i += 1;
            aParam[i] = new SqlParameter("@intEmpId", EMP_ID);
            i += 1;
            aParam[i] = new SqlParameter("@intId", CMN_ID);
            i += 1;
            aParam[i] = new SqlParameter("@intTerceroId", TER_ID);
            i += 1;
            aParam[i] = new SqlParameter("@datFechaEfectiva", CCT_FECHA_PROCESO);
            i += 1;
            aParam[i] = new SqlParameter("@intMarcaId", MAR_ID);
            i += 1;
            aParam[i] = new SqlParameter("@intTerId", PROV_TER_ID);
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, aParam))
            {
                while (sdrReader.Read())
                {
                    oComisiones.Add(funMakeDetalle(sdrReader));
                }
            }
            return oComisiones;
        }
        #region Funciones configuracion

        /// <summary>
        /// Null text columns become empty strings and null amounts become 0, so a report row cannot
        /// tell a missing amount from zero. The date and commission description are left at their
        /// defaults.
        /// </summary>
        private static clsReporteComision funMake(SqlDataReader sdrReader)
        {
            return new clsReporteComision(){

                MAR_NOMBRE= sdrReader["MAR_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["MAR_NOMBRE"]) : "",
                TER_DESCRIPCION =sdrReader["TER_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["TER_DESCRIPCION"]) : "",
                PRD_DESCRIPCION =sdrReader["PRD_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_DESCRIPCION"]) : "",
                DCT_MONTO_VENTAS = sdrReader["DCT_MONTO_VENTAS"] != DBNull.Value ? Convert.ToDecimal(sdrReader["DCT_MONTO_VENTAS"]) : 0,
                DCT_MONTO_COMISION = sdrReader["DCT_MONTO_COMISION"] != DBNull.Value ? Convert.ToDecimal(sdrReader["DCT_MONTO_COMISION"]) : 0
            };
        }
        /// <summary>
        /// Like funMake, but it also reads the process date, which defaults to today when null, and
        /// the commission description, so each detail row can be tied to a date and a commission.
        /// </summary>
        private static clsReporteComision funMakeDetalle(SqlDataReader sdrReader)
        {
            return new clsReporteComision()
            {
                CCT_FECHA_PROCESO = sdrReader["CCT_FECHA_PROCESO"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CCT_FECHA_PROCESO"]):DateTime.Today,
                MAR_NOMBRE= sdrReader["MAR_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["MAR_NOMBRE"]) : "",
                TER_DESCRIPCION =sdrReader["TER_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["TER_DESCRIPCION"]) : "",
                CMN_DESCRIPCION= sdrReader["CMN_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["CMN_DESCRIPCION"]) : "",
                PRD_DESCRIPCION =sdrReader["PRD_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_DESCRIPCION"]) : "",
                DCT_MONTO_VENTAS = sdrReader["DCT_MONTO_VENTAS"] != DBNull.Value ? Convert.ToDecimal(sdrReader["DCT_MONTO_VENTAS"]) : 0,
                DCT_MONTO_COMISION = sdrReader["DCT_MONTO_COMISION"] != DBNull.Value ? Convert.ToDecimal(sdrReader["DCT_MONTO_COMISION"]) : 0
            };
        }
        #endregion
    }
}
