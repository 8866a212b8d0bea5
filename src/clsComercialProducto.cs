/*
 * Reads and writes links between a product, a company (CPR_EMP_ID) and the record in HRD_ID, each
 * with its own discount percentage, through one stored procedure on BDD_PUNTO_VENTA. The caller
 * first sets the public properties and then calls a method. The method copies the properties it
 * needs into SqlParameters, so which properties must be set depends on the call. Reads build one
 * new instance per row through funMake. Writes return the integer that SqlData gives back: a
 * scalar for funInsert and funExisteProducto, and a NonQuery result for the two updates.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Datos;

namespace ConvenioLogica
{
    public class clsComercialProducto
    {
        private const string strSP = "prc_ptv_mantenimiento_comercial_prod";

        public int CPR_ID { get; set; }
        public int HRD_ID { get; set; }
        public int CPR_EMP_ID { get; set; }
        public int PRD_ID { get; set; }
        public string PRD_NOMBRE { get; set; }
        public int CPR_ESTADO { get; set; }
        public string CPR_ESTADO_DESC { get; set; }
        public string CPR_USUARIO_CREA { get; set; }
        public DateTime CPR_FECHA_CREA { get; set; }
        public string CPR_USUARIO_MODIFICA { get; set; }
        public DateTime CPR_FECHA_MODIFICA { get; set; }
        public int PRU_ID { get; set; }

        public decimal CPR_PORCENTAJE_DSCTO {get;set;}

        public clsComercialProducto()
        { }

        public List<clsComercialProducto> funSelectProductos(string sentencia)
        {
            List<clsComercialProducto> lstProductos = new List<clsComercialProducto>();
            SqlParameter[] arrParameters = new SqlParameter[4];

            int i = -1;

            i++; arrParameters[i] = new SqlParameter("@varSentencia", sentencia);
            i++; arrParameters[i] = new SqlParameter("@intEmpId", CPR_EMP_ID);
            i++; arrParameters[i] = new SqlParameter("@intConvenioId", HRD_ID);
            i++; arrParameters[i] = new SqlParameter("@intComisionId", HRD_ID);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParameters))
            {
                while (sdrReader.Read())
                {
                    lstProductos.Add(funMake(sdrReader));
                }
            }

            return lstProductos;
        }

        /// <summary>
        /// Writes only CPR_PORCENTAJE_DSCTO for the row CPR_ID, with CPR_USUARIO_MODIFICA as the
        /// user. Unlike the other methods, its branch name is fixed here rather than passed in by
        /// the caller.
        /// </summary>
        public int funUpdatePorcenjateDscto()
        {

            int returnValue = 0;
            SqlParameter[] arrParameters = new SqlParameter[4];

            int i = -1;

            i++; arrParameters[i] = new SqlParameter("@varSentencia", "UPDATE_PORCENTAJE_DSCTO");
            i++; arrParameters[i] = new SqlParameter("@decPorcentajeDscto", CPR_PORCENTAJE_DSCTO);
            i++; arrParameters[i] = new SqlParameter("@varUsuario", CPR_USUARIO_MODIFICA);
            i++; arrParameters[i] = new SqlParameter("@intId", CPR_ID);

            returnValue = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, arrParameters));

            return returnValue;
        }

        /// <summary>
        /// Checks whether PRD_ID is already linked to this company and HRD_ID and returns the first
        /// result value as an int. The branch named in sentencia decides what that number means.
        /// </summary>
        public int funExisteProducto(string sentencia)
        {
            int intRes = 0;
            SqlParameter[] arrParameters = new SqlParameter[5];

            int i = -1;

            i++; arrParameters[i] = new SqlParameter("@varSentencia", sentencia);
            i++; arrParameters[i] = new SqlParameter("@intEmpId", CPR_EMP_ID);
            i++; arrParameters[i] = new SqlParameter("@intConvenioId", HRD_ID);
            i++; arrParameters[i] = new SqlParameter("@intComisionId", HRD_ID);
            i++; arrParameters[i] = new SqlParameter("@intProductoId", PRD_ID);

            intRes = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParameters));

            return intRes;
        }

        /// <summary>
        /// Sets CPR_ESTADO on row CPR_ID. The user sent is CPR_USUARIO_CREA, not
        /// CPR_USUARIO_MODIFICA, so that property must be filled before an update as well.
        /// </summary>
        public int funUpdate(string sentencia)
        {
            int returnValue = 0;
            SqlParameter[] arrParameters = new SqlParameter[5];

            int i = -1;

            i++; arrParameters[i] = new SqlParameter("@varSentencia", sentencia);
            i++; arrParameters[i] = new SqlParameter("@intEmpId", CPR_EMP_ID);
            i++; arrParameters[i] = new SqlParameter("@intEstado", CPR_ESTADO);
            i++; arrParameters[i] = new SqlParameter("@intId", CPR_ID);
            i++; arrParameters[i] = new SqlParameter("@varUsuario", CPR_USUARIO_CREA);

            returnValue = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, arrParameters));

            return returnValue;
        }

        /// <summary>
        /// Sends the link together with its discount and returns the procedure's scalar result
        /// converted to int.
        /// </summary>
        public int funInsert(string sentencia)
        {
            int intRes = 0;
            SqlParameter[] arrParameters = new SqlParameter[7];

            int i = -1;

            i++; arrParameters[i] = new SqlParameter("@varSentencia", sentencia);
            i++; arrParameters[i] = new SqlParameter("@intEmpId", CPR_EMP_ID);
            i++; arrParameters[i] = new SqlParameter("@intProductoId", PRD_ID);
            i++; arrParameters[i] = new SqlParameter("@intComisionId", HRD_ID);
            i++; arrParameters[i] = new SqlParameter("@intConvenioId", HRD_ID);
            i++; arrParameters[i] = new SqlParameter("@decPorcentajeDscto", CPR_PORCENTAJE_DSCTO);
            i++; arrParameters[i] = new SqlParameter("@varUsuario", CPR_USUARIO_CREA);

            intRes = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParameters));

            return intRes;
        }

        /// <summary>
        /// ID, HDR_ID, PRD_ID and EMP_ID are converted without a null check, so a DBNull in any of
        /// them throws. Nullable text columns become empty strings and nullable dates become
        /// DateTime.Today. CPR_ESTADO_DESC and PRU_ID are left at their defaults.
        /// </summary>
        private static clsComercialProducto funMake(SqlDataReader sdrReader)
        {
            clsComercialProducto objComercialProducto = new clsComercialProducto();

            objComercialProducto.CPR_ID = Convert.ToInt32(sdrReader["ID"]);
            objComercialProducto.HRD_ID = Convert.ToInt32(sdrReader["HDR_ID"]);
            objComercialProducto.PRD_ID = Convert.ToInt32(sdrReader["PRD_ID"]);
            objComercialProducto.CPR_EMP_ID = Convert.ToInt32(sdrReader["EMP_ID"]);
            objComercialProducto.CPR_ESTADO = sdrReader["ESTADO"] != DBNull.Value ? Convert.ToInt32(sdrReader["ESTADO"]) : 0;
            objComercialProducto.CPR_USUARIO_CREA = sdrReader["USUARIO_CREA"] != DBNull.Value ? Convert.ToString(sdrReader["USUARIO_CREA"]) : "";
            objComercialProducto.CPR_FECHA_CREA = sdrReader["FECHA_CREA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["FECHA_CREA"]) : DateTime.Today;
            objComercialProducto.CPR_USUARIO_MODIFICA = sdrReader["USUARIO_MODIFICA"] != DBNull.Value ? Convert.ToString(sdrReader["USUARIO_MODIFICA"]) : "";
            objComercialProducto.CPR_FECHA_MODIFICA = sdrReader["FECHA_MODIFICA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["FECHA_MODIFICA"]) : DateTime.Today;
            objComercialProducto.PRD_NOMBRE = sdrReader["PRD_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_NOMBRE"]) : "";

            // The empty catch absorbs a result set without this column and a DBNull value, since
            // both make this line throw. In either case the percentage stays 0.
            try
            {
                objComercialProducto.CPR_PORCENTAJE_DSCTO = Convert.ToDecimal(sdrReader["CPR_PORCENTAJE_DSCTO"]);
            }
            catch
            {
            }

            return objComercialProducto;
        }
    }
}
