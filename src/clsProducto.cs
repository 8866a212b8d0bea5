/*
 * Looks up products through prc_ptv_mantenimiento_promocion (strSP) and prc_ptv_consulta_producto
 * on BDD_PUNTO_VENTA. Every query here is static and takes its filters as arguments, with no
 * instance state involved. Rows become objects through funMake or funMakeMedida. In funMake, the
 * sentencia argument decides whether vendor fields or price, cost, unit and stock fields are read.
 * funMakeMedida reads unit-of-measure rows.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Datos;

namespace ConvenioLogica
{
    [Serializable]
    public class clsProducto
    {
        private const string strSP = "prc_ptv_mantenimiento_promocion";
        #region VARIABLES
        public int PRD_ID { get; set; }
        public string MAR_DESCRIPCION { get; set; }
        public string PRD_DESCRIPCION { get; set; }
        public string TER_NOMBRE { get; set; }
        public int TER_ID { get; set; }
        public decimal PVP { get; set; }
        public string PVP_DESC { get; set; }
        public decimal PTJE { get; set; }
        public string PTJE_DESC { get; set; }
        public decimal COST { get; set; }
        public string COST_DESC { get; set; }

        public int PRU_ID { get; set; }
        public string UDM_DESCRIPCION { get; set; }
        public int PRU_FACTOR { get; set; }

        public int PPC_ID { get; set; }
        #endregion

        /// <summary>
        /// Filled only in funMake's price branch. It stays 0 when the column is missing, null or
        /// cannot be converted to a long.
        /// </summary>
        public long STOCK { get; set; }

        /// <summary>
        /// Constructor vacio
        /// </summary>
        public clsProducto()
        { }

        /// <summary>
        /// Finds products by barcode within a company. The procedure gets SELECT_PRODUCTO, while
        /// funMake gets SELECT PRODUCTO, which is the value that takes its vendor branch. The rows
        /// must therefore carry TER_ID and TER_NOMBRE.
        /// </summary>
        public static List<clsProducto> funSelectPorCodigoBarras(string strCodigoBarras, int intIdEmpresa)
        {
            List<clsProducto> lstProductos = new List<clsProducto>();
            SqlParameter[] arrParameters = new SqlParameter[3];

            int i = -1;

            i++; arrParameters[i] = new SqlParameter("@varSentencia", "SELECT_PRODUCTO");
            i++; arrParameters[i] = new SqlParameter("@varValor", strCodigoBarras);
            i++; arrParameters[i] = new SqlParameter("@intIdEmpresa", intIdEmpresa);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParameters))
            {
                while (sdrReader.Read())
                {
                    clsProducto objProducto = funMake(sdrReader, "SELECT PRODUCTO");
                    lstProductos.Add(objProducto);
                }
            }

            return lstProductos;
        }

        /// <summary>
        /// Passes sentencia, strFiltro and strParametro straight to the procedure. The same
        /// sentencia also picks the mapping: SELECT_PRODUCTO_CONVENIO reads the vendor columns, and
        /// any other value reads PVP, PTJE, COST, UDM_DESCRIPCION and STOCK.
        /// </summary>
        public static List<clsProducto> funSelectPorParametro(string sentencia, string strFiltro, string strParametro, int intIdEmpresaPadre, int intIdEmpresa)
        {
            List<clsProducto> lstProductos = new List<clsProducto>();
            SqlParameter[] arrParameters = new SqlParameter[5];

            int i = -1;

            i++; arrParameters[i] = new SqlParameter("@varSentencia", sentencia);
            i++; arrParameters[i] = new SqlParameter("@varFiltro", strFiltro);
            i++; arrParameters[i] = new SqlParameter("@varValor", strParametro);
            i++; arrParameters[i] = new SqlParameter("@intIdEmpresa", intIdEmpresa);
            i++; arrParameters[i] = new SqlParameter("@intIdEmpresaPadre", intIdEmpresaPadre);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParameters))
            {
                while (sdrReader.Read())
                {
                    clsProducto objProducto = funMake(sdrReader, sentencia);
                    lstProductos.Add(objProducto);
                }
            }

            return lstProductos;
        }

        /// <summary>
        /// Reads one product unit and price combination. Only the first row is mapped. When nothing
        /// matches, the method returns a blank instance with PRD_ID 0 instead of null.
        /// </summary>
        public static clsProducto funSelectPorProdUni(int intIdEmpresa, int intPruId, int intIdProductoPrecio, int intIdEmpresaPadre)
        {
            clsProducto objProducto = new clsProducto();
            SqlParameter[] arrParameters = new SqlParameter[5];

            int i = -1;

            // SELECT PROD does not match either vendor value in funMake, so the price columns are
            // read from this row.
            i++; arrParameters[i] = new SqlParameter("@varSentencia", "SELECT PROD");
            i++; arrParameters[i] = new SqlParameter("@intIdEmpresa", intIdEmpresa);
            i++; arrParameters[i] = new SqlParameter("@intIdEmpresaPadre", intIdEmpresaPadre);
            i++; arrParameters[i] = new SqlParameter("@intIdProductounidad", intPruId);
            i++; arrParameters[i] = new SqlParameter("@intIdProductoPrecio", intIdProductoPrecio);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParameters))
            {
                if (sdrReader.Read())
                {
                    objProducto = funMake(sdrReader, "SELECT PROD");
                }
            }

            return objProducto;
        }

        public static List<clsProducto> funSelectMedida(int intDistribuidor, int intIdProducto)
        {
            List<clsProducto> lstProductos = new List<clsProducto>();
            SqlParameter[] arrParameters = new SqlParameter[3];

            int i = -1;

            i++; arrParameters[i] = new SqlParameter("@varSentencia", "SELECT_MEDIDA_VENTA");
            i++; arrParameters[i] = new SqlParameter("@varValor", intDistribuidor);
            i++; arrParameters[i] = new SqlParameter("@intIdProducto", intIdProducto);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, "prc_ptv_consulta_producto", arrParameters))
            {
                while (sdrReader.Read())
                {
                    clsProducto objProducto = funMakeMedida(sdrReader);
                    lstProductos.Add(objProducto);
                }
            }

            return lstProductos;
        }

        /// <summary>
        /// PRD_ID, PRU_ID and PPC_ID are converted without a null check, so every result set mapped
        /// here must return them non-null. The two descriptions default to an empty string.
        /// </summary>
        private static clsProducto funMake(SqlDataReader sdrReader, string sentencia)
        {
            clsProducto objProducto = new clsProducto();

            objProducto.PRD_ID = Convert.ToInt32(sdrReader["PRD_ID"]);
            objProducto.PRU_ID = Convert.ToInt32(sdrReader["PRU_ID"]);
            objProducto.PRD_DESCRIPCION = sdrReader["PRD_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_DESCRIPCION"]) : "";
            objProducto.MAR_DESCRIPCION = sdrReader["MAR_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["MAR_DESCRIPCION"]) : "";
            objProducto.PPC_ID = Convert.ToInt32(sdrReader["PPC_ID"]);

            // This is an exact, case-sensitive comparison. Any other sentencia goes to the price
            // branch, whose indexers throw if PVP, PTJE, COST or UDM_DESCRIPCION is absent from
            // the row.
            if (sentencia == "SELECT PRODUCTO" || sentencia == "SELECT_PRODUCTO_CONVENIO")
            {
                objProducto.TER_ID = Convert.ToInt32(sdrReader["TER_ID"]);
                objProducto.TER_NOMBRE = sdrReader["TER_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["TER_NOMBRE"]) : "";
            }
            else
            {
                objProducto.PVP = sdrReader["PVP"] != DBNull.Value ? Convert.ToDecimal(sdrReader["PVP"]) : 0;
                objProducto.PTJE = sdrReader["PTJE"] != DBNull.Value ? Convert.ToDecimal(sdrReader["PTJE"]) : 0;
                objProducto.COST = sdrReader["COST"] != DBNull.Value ? Convert.ToDecimal(sdrReader["COST"]) : 0;
                objProducto.UDM_DESCRIPCION = sdrReader["UDM_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["UDM_DESCRIPCION"]) : "";

                // Unlike the price columns above, a missing or unconvertible STOCK is absorbed
                // here and leaves the value at 0.
                try { objProducto.STOCK = sdrReader["STOCK"] != DBNull.Value ? Convert.ToInt64(sdrReader["STOCK"]) : 0; }
                catch { }
            }

            return objProducto;
        }

        /// <summary>
        /// Reads only PRU_ID, UDM_DESCRIPCION and PRU_FACTOR. PRU_ID and PRU_FACTOR must be
        /// non-null. If PRU_FACTOR holds a fraction, Convert.ToInt32 rounds it to a whole number.
        /// </summary>
        public static clsProducto funMakeMedida(SqlDataReader sdrReader)
        {
            clsProducto objProducto = new clsProducto();
            objProducto.PRU_ID = Convert.ToInt32(sdrReader["PRU_ID"]);
            objProducto.UDM_DESCRIPCION = sdrReader["UDM_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["UDM_DESCRIPCION"]) : "";
            objProducto.PRU_FACTOR = Convert.ToInt32(sdrReader["PRU_FACTOR"]);

            return objProducto;
        }
    }
}
