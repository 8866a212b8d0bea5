/*
 * Stores and loads sales budgets, each an amount for a company, an optional seller (TER_ID), a
 * date range and a period label, through the procedure in strSP on BDD_PUNTO_VENTA. The caller
 * sets properties on an instance and then calls a method, which turns them into SqlParameters for
 * the branch named in @varSentencia. Reads hand each row to one of three private mappers, funMake,
 * funMakeGrafico or funMakeCombo. Each mapper fills only the properties its result set carries, so
 * returned objects keep defaults in the rest. funSelectVendedores instead reads sellers from
 * another database and procedure.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Datos;

namespace ConvenioLogica
{
    public class clsPresupuesto
    {
        private const string strSP = "prc_ptv_mantenimiento_presupuesto";

        public int PRT_ID { get; set; }
        /// <summary>
        /// Nullable so a budget can be saved without a seller. funMake never leaves it null and
        /// turns a DBNull column into 0.
        /// </summary>
        public int? TER_ID { get; set; }
        public int EMP_ID { get; set; }
        public decimal PRT_MONTO { get; set; }
        public string PRT_MONTO_DESC { get; set; }
        public DateTime PRT_FECHA_INI { get; set; }
        public DateTime PRT_FECHA_FIN { get; set; }
        public int PRT_ESTADO { get; set; }
        public string PRT_ESTADO_DESC { get; set; }
        public string PRT_DESCRIPCION { get; set; }

        public string PRT_PERIODO { get; set; }
        public string PRT_USUARIO { get; set; }        

        public clsPresupuesto()
        { }      

        /// <summary>
        /// Uses the fixed INSERT branch with EMP_ID, TER_ID, both dates, PRT_PERIODO, PRT_MONTO and
        /// PRT_USUARIO, and returns the procedure's scalar result as an int.
        /// </summary>
        public int funInsert()
        {
            int intRes = 0;
            SqlParameter[] arrParameters = new SqlParameter[22];

            int i = -1;

            i++; arrParameters[i] = new SqlParameter("@varSentencia", "INSERT");
            i++; arrParameters[i] = new SqlParameter("@intEmpID", EMP_ID);
            i++; arrParameters[i] = new SqlParameter("@intVendedorId", TER_ID);
            i++; arrParameters[i] = new SqlParameter("@datFechaInicio", PRT_FECHA_INI);
            i++; arrParameters[i] = new SqlParameter("@datFechaHasta", PRT_FECHA_FIN);
            i++; arrParameters[i] = new SqlParameter("@varPeriodo", PRT_PERIODO);
            i++; arrParameters[i] = new SqlParameter("@decMonto", PRT_MONTO);
            i++; arrParameters[i] = new SqlParameter("@varUsuario", PRT_USUARIO);

            intRes = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParameters));

            return intRes;
        }

        /// <summary>
        /// Rewrites budget PRT_ID with the current dates, amount and period. It always sends estado
        /// 1, whatever PRT_ESTADO holds. TER_ID is not among the parameters sent.
        /// </summary>
        public int funUpdate()
        {
            int returnValue = 0;
            SqlParameter[] arrParameters = new SqlParameter[22];

            int i = -1;

            i++; arrParameters[i] = new SqlParameter("@varSentencia", "UPDATE");
            i++; arrParameters[i] = new SqlParameter("@intEmpID", EMP_ID);
            i++; arrParameters[i] = new SqlParameter("@datFechaInicio", PRT_FECHA_INI);
            i++; arrParameters[i] = new SqlParameter("@datFechaHasta", PRT_FECHA_FIN);
            i++; arrParameters[i] = new SqlParameter("@decMonto", PRT_MONTO);
            i++; arrParameters[i] = new SqlParameter("@intEstado", 1);
            i++; arrParameters[i] = new SqlParameter("@intId", PRT_ID);
            i++; arrParameters[i] = new SqlParameter("@varPeriodo", PRT_PERIODO);
            i++; arrParameters[i] = new SqlParameter("@varUsuario", PRT_USUARIO);

            returnValue = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, arrParameters));

            return returnValue;
        }

        /// <summary>
        /// Loads the chart series for a budget. In each returned object, PRT_DESCRIPCION holds
        /// DDO_FECHA_CREA as text and PRT_MONTO holds DDO_VALOR_NETO, so the properties are reused
        /// as label and value.
        /// </summary>
        public List<clsPresupuesto> funSelectGrafico()
        {
            List<clsPresupuesto> lstPresupuesto = new List<clsPresupuesto>();
            SqlParameter[] arrParameters = new SqlParameter[5];

            int i = -1;

            i++; arrParameters[i] = new SqlParameter("@varSentencia", "SELECT_GRAFICO");
            i++; arrParameters[i] = new SqlParameter("@intEmpID", EMP_ID);
            i++; arrParameters[i] = new SqlParameter("@intVendedorId", TER_ID);
            i++; arrParameters[i] = new SqlParameter("@varPeriodo", PRT_PERIODO);
            i++; arrParameters[i] = new SqlParameter("@intId", PRT_ID);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParameters))
            {
                while (sdrReader.Read())
                {
                    lstPresupuesto.Add(funMakeGrafico(sdrReader));
                }
            }

            return lstPresupuesto;
        }

        /// <summary>
        /// Loads one budget by EMP_ID and PRT_ID. The loop overwrites objPresupuesto on each row,
        /// so if several rows come back the last one wins. With no rows the caller gets a fresh
        /// instance whose PRT_ID is 0.
        /// </summary>
        public clsPresupuesto funSelect()
        {
            clsPresupuesto objPresupuesto = new clsPresupuesto();
            SqlParameter[] arrParameters = new SqlParameter[5];

            int i = -1;

            i++; arrParameters[i] = new SqlParameter("@varSentencia", "SELECT");
            i++; arrParameters[i] = new SqlParameter("@intEmpID", EMP_ID);
            i++; arrParameters[i] = new SqlParameter("@intId", PRT_ID);
         
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParameters))
            {
                while (sdrReader.Read())
                {
                    objPresupuesto = funMake(sdrReader);
                }
            }

            return objPresupuesto;
        }

        /// <summary>
        /// Builds the budget list for EMP_ID and TER_ID, headed by a Seleccione entry with PRT_ID
        /// 0.
        /// </summary>
        public List<clsPresupuesto> funSelectCombo()
        {
            List<clsPresupuesto> lstPresupuesto = new List<clsPresupuesto>();
            // DateTime.MaxValue is later than any real start date, so after the descending sort
            // below this entry stays first. For example, with budgets starting on a later and an
            // earlier date, the result is Seleccione, then the later one, then the earlier one.
            lstPresupuesto.Add(new clsPresupuesto { PRT_DESCRIPCION = "Seleccione", PRT_ID = 0, PRT_FECHA_INI = DateTime.MaxValue });
            SqlParameter[] arrParameters = new SqlParameter[3];

            int i = -1;

            i++; arrParameters[i] = new SqlParameter("@varSentencia", "SELECT_COMBO");
            i++; arrParameters[i] = new SqlParameter("@intEmpID", EMP_ID);
            i++; arrParameters[i] = new SqlParameter("@intVendedorId", TER_ID);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParameters))
            {
                while (sdrReader.Read())
                {
                    lstPresupuesto.Add(funMakeCombo(sdrReader));
                }
            }

            // OrderByDescending is a stable sort, so budgets with equal start dates keep the order
            // the procedure returned. Rows with a null date were given DateTime.Today by
            // funMakeCombo and sort by that.
            return lstPresupuesto.OrderByDescending(x => x.PRT_FECHA_INI).ToList();
        }

        public List<clsPresupuesto> funSelectVendedores()
        {
            List<clsPresupuesto> lstPresupuesto = new List<clsPresupuesto>();
            lstPresupuesto.Add(new clsPresupuesto { PRT_ID = 0, PRT_DESCRIPCION = "Todos" });
            SqlParameter[] arrParameters = new SqlParameter[1];

            int i = -1;

            i++; arrParameters[i] = new SqlParameter("@varSentencia", "SELECT_VENDEDORES");

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA_WS, "prc_ptv_mantenimiento_tercero", arrParameters))
            {
                while (sdrReader.Read())
                {
                    lstPresupuesto.Add(new clsPresupuesto 
                    { 
                        PRT_ID = Convert.ToInt32(sdrReader["TER_ID"]), 
                        PRT_DESCRIPCION = Convert.ToString(sdrReader["TER_RAZONSOCIAL"]) 
                    });
                }
            }

            return lstPresupuesto;
        }

        /// <summary>
        /// PRT_ID and EMP_ID must be non-null or the conversion throws. The other columns fall back
        /// to 0, an empty string or DateTime.Today. PRT_MONTO_DESC, PRT_ESTADO_DESC and
        /// PRT_DESCRIPCION stay unset.
        /// </summary>
        private clsPresupuesto funMake(SqlDataReader sdrReader)
        {
            clsPresupuesto objPresupuesto = new clsPresupuesto();
            objPresupuesto.PRT_ID = Convert.ToInt32(sdrReader["PRT_ID"]);
            objPresupuesto.EMP_ID = Convert.ToInt32(sdrReader["EMP_ID"]);
            objPresupuesto.TER_ID = sdrReader["TER_ID"] != DBNull.Value ? Convert.ToInt32(sdrReader["TER_ID"]) : 0;
            objPresupuesto.PRT_FECHA_INI = sdrReader["PRT_FECHA_INI"] != DBNull.Value ? Convert.ToDateTime(sdrReader["PRT_FECHA_INI"]) : DateTime.Today;
            objPresupuesto.PRT_FECHA_FIN = sdrReader["PRT_FECHA_FIN"] != DBNull.Value ? Convert.ToDateTime(sdrReader["PRT_FECHA_FIN"]) : DateTime.Today;
            objPresupuesto.PRT_MONTO = sdrReader["PRT_MONTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["PRT_MONTO"]) : 0;
            objPresupuesto.PRT_ESTADO = sdrReader["PRT_ESTADO"] != DBNull.Value ? Convert.ToInt32(sdrReader["PRT_ESTADO"]) : 0;
            objPresupuesto.PRT_PERIODO = sdrReader["PRT_PERIODO"] != DBNull.Value ? Convert.ToString(sdrReader["PRT_PERIODO"]) : "";

            return objPresupuesto;
        }

        private clsPresupuesto funMakeGrafico(SqlDataReader sdrReader)
        {
            clsPresupuesto objPresupuesto = new clsPresupuesto();
            objPresupuesto.PRT_DESCRIPCION = sdrReader["DDO_FECHA_CREA"] != DBNull.Value ? Convert.ToString(sdrReader["DDO_FECHA_CREA"]) : "";
            objPresupuesto.PRT_MONTO = sdrReader["DDO_VALOR_NETO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["DDO_VALOR_NETO"]) : 0;

            return objPresupuesto;
        }

        /// <summary>
        /// PRT_ID must be non-null. A DBNull PRT_DESCRIPCION becomes an empty string through
        /// Convert.ToString.
        /// </summary>
        private clsPresupuesto funMakeCombo(SqlDataReader sdrReader)
        {
            clsPresupuesto objPresupuesto = new clsPresupuesto();
            objPresupuesto.PRT_ID = Convert.ToInt32(sdrReader["PRT_ID"]);
            objPresupuesto.PRT_DESCRIPCION = Convert.ToString(sdrReader["PRT_DESCRIPCION"]);
            objPresupuesto.PRT_FECHA_INI = sdrReader["PRT_FECHA_INI"] != DBNull.Value ? Convert.ToDateTime(sdrReader["PRT_FECHA_INI"]) : DateTime.Today;

            return objPresupuesto;
        }
    }
}
