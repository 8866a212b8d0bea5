/*
 * Maps scale-discount rows for promotions onto one stored procedure, with the @varSentencia
 * parameter choosing the action. Instance methods read the object's current property values, so
 * callers fill the properties before calling insert, update, disable or delete. Each of these
 * takes an optional SqlTransaction: null runs the call on the connection named by
 * Constantes.BDD_PUNTO_VENTA, and a live transaction lets several calls commit or roll back
 * together. Static methods query the same procedure; three return a DataTable and one streams a
 * reader into objects built by funMake.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Datos;

namespace ConvenioLogica
{
    public class clsProductoEscala
    {
        #region "Variables"

        const string strSP = "prc_ptv_mantenimiento_producto_escala";

        public int EPR_ID { get; set; }
        public int PRD_ID { get; set; }
        public string CODIGO_SAP { get; set; }
        public string PRODUCTO { get; set; }
        public int EPR_EMP_ID { get; set; }
        /// <summary>
        /// Identifies the promotion for inserts and is the only row selector that
        /// funDeshabilitarTodo sends.
        /// </summary>
        public int PRM_ID { get; set; }
        public int EPR_CANT_DESDE { get; set; }
        public int EPR_CANT_HASTA { get; set; }
        public decimal EPR_PORCENTAJE_DSCTO { get; set; }
        public int EPR_ESTADO { get; set; }
        public string EPR_USUARIO_CREA { get; set; }
        public string EPR_USUARIO_MODIFICA { get; set; }
        public string PRD_CODIGO { get; set; }

        #endregion

        /// <summary>
        /// Inserts a scale row that identifies the product by CODIGO_SAP and returns the
        /// procedure's scalar converted to int.
        /// </summary>
        public int funInsertSap(SqlTransaction tran)
        {
            int intResultado = 0;
            try
            {
                SqlParameter[] arrParam = new SqlParameter[9];
                // Starting at -1 and adding 1 before each store puts the first parameter in slot
                // 0; the same pattern repeats in every method below.
                int i = -1;
                i += 1; arrParam[i] = new SqlParameter("@varSentencia", "INSERT");
                i += 1; arrParam[i] = new SqlParameter("@intIdEmp", EPR_EMP_ID);
                i += 1; arrParam[i] = new SqlParameter("@intIdPromocion", PRM_ID);
                i += 1; arrParam[i] = new SqlParameter("@varCodigoProveedor", CODIGO_SAP);
                i += 1; arrParam[i] = new SqlParameter("@intCantidadDesde", EPR_CANT_DESDE);
                i += 1; arrParam[i] = new SqlParameter("@intCantidadHasta", EPR_CANT_HASTA);
                i += 1; arrParam[i] = new SqlParameter("@decPorcentajeDscto", EPR_PORCENTAJE_DSCTO);
                i += 1; arrParam[i] = new SqlParameter("@varUsuarioCrea", EPR_USUARIO_CREA);

                if (tran == null)
                {
                    // If Scalar returns a null reference, Convert.ToInt32 gives 0; a DBNull value
                    // would throw InvalidCastException instead.
                    intResultado = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));
                }
                else
                {
                    // Using the transaction's connection keeps this insert in the same unit of
                    // work as the caller's other statements.
                    intResultado = Convert.ToInt32(SqlData.Scalar(tran, strSP, arrParam));
                }
            }
            catch (Exception)
            {
                // A bare throw rethrows the caught exception with its original stack trace, so
                // callers see the data-layer error unchanged.
                throw;
            }
            return intResultado;
        }

        public int funInsertCodigo(SqlTransaction tran)
        {
            int intResultado = 0;
            try
            {
                SqlParameter[] arrParam = new SqlParameter[9];
                int i = -1;
                i += 1; arrParam[i] = new SqlParameter("@varSentencia", "INSERT_CODIGO");
                i += 1; arrParam[i] = new SqlParameter("@intIdEmp", EPR_EMP_ID);
                i += 1; arrParam[i] = new SqlParameter("@intIdPromocion", PRM_ID);
                i += 1; arrParam[i] = new SqlParameter("@varCodigo", PRD_CODIGO);
                i += 1; arrParam[i] = new SqlParameter("@intCantidadDesde", EPR_CANT_DESDE);
                i += 1; arrParam[i] = new SqlParameter("@intCantidadHasta", EPR_CANT_HASTA);
                i += 1; arrParam[i] = new SqlParameter("@decPorcentajeDscto", EPR_PORCENTAJE_DSCTO);
                i += 1; arrParam[i] = new SqlParameter("@varUsuarioCrea", EPR_USUARIO_CREA);

                if (tran == null)
                {
                    intResultado = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));
                }
                else
                {
                    intResultado = Convert.ToInt32(SqlData.Scalar(tran, strSP, arrParam));
                }
            }
            catch (Exception)
            {
                throw;
            }
            return intResultado;
        }

        /// <summary>
        /// Updates an existing row chosen by EPR_ID; only the two quantity bounds, the discount
        /// percentage and EPR_USUARIO_CREA are sent, so the product, company and promotion on that
        /// row are not passed here.
        /// </summary>
        public int funUpdate(SqlTransaction tran)
        {
            int intResultado = 0;
            try
            {
                SqlParameter[] arrParam = new SqlParameter[6];
                int i = -1;
                i += 1; arrParam[i] = new SqlParameter("@varSentencia", "UPDATE");
                i += 1; arrParam[i] = new SqlParameter("@intId", EPR_ID);
                i += 1; arrParam[i] = new SqlParameter("@intCantidadDesde", EPR_CANT_DESDE);
                i += 1; arrParam[i] = new SqlParameter("@intCantidadHasta", EPR_CANT_HASTA);
                i += 1; arrParam[i] = new SqlParameter("@decPorcentajeDscto", EPR_PORCENTAJE_DSCTO);
                i += 1; arrParam[i] = new SqlParameter("@varUsuarioCrea", EPR_USUARIO_CREA);

                if (tran == null)
                {
                    intResultado = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));
                }
                else
                {
                    intResultado = Convert.ToInt32(SqlData.Scalar(tran, strSP, arrParam));
                }
            }
            catch (Exception)
            {
                throw;
            }
            return intResultado;
        }

        /// <summary>
        /// Sends exactly the same action and parameters as funUpdate, so both methods reach the
        /// same procedure branch.
        /// </summary>
        public int funUpdateCodigo(SqlTransaction tran)
        {
            int intResultado = 0;
            try
            {
                SqlParameter[] arrParam = new SqlParameter[6];
                int i = -1;
                i += 1; arrParam[i] = new SqlParameter("@varSentencia", "UPDATE");
                i += 1; arrParam[i] = new SqlParameter("@intId", EPR_ID);
                i += 1; arrParam[i] = new SqlParameter("@intCantidadDesde", EPR_CANT_DESDE);
                i += 1; arrParam[i] = new SqlParameter("@intCantidadHasta", EPR_CANT_HASTA);
                i += 1; arrParam[i] = new SqlParameter("@decPorcentajeDscto", EPR_PORCENTAJE_DSCTO);
                i += 1; arrParam[i] = new SqlParameter("@varUsuarioCrea", EPR_USUARIO_CREA);

                if (tran == null)
                {
                    intResultado = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));
                }
                else
                {
                    intResultado = Convert.ToInt32(SqlData.Scalar(tran, strSP, arrParam));
                }
            }
            catch (Exception)
            {
                throw;
            }
            return intResultado;
        }

        /// <summary>
        /// Passes only PRM_ID and the user, with no row id, so the "REEMPLAZAR" action works on the
        /// promotion as a whole rather than on one scale row.
        /// </summary>
        public int funDeshabilitarTodo(SqlTransaction tran)
        {
            int intResultado = 0;
            try
            {
                SqlParameter[] arrParam = new SqlParameter[3];
                int i = -1;
                i += 1; arrParam[i] = new SqlParameter("@varSentencia", "REEMPLAZAR");
                i += 1; arrParam[i] = new SqlParameter("@intIdPromocion", PRM_ID);
                i += 1; arrParam[i] = new SqlParameter("@varUsuarioCrea", EPR_USUARIO_CREA);

                if (tran == null)
                {
                    intResultado = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));
                }
                else
                {
                    intResultado = Convert.ToInt32(SqlData.Scalar(tran, strSP, arrParam));
                }
            }
            catch (Exception)
            {
                throw;
            }
            return intResultado;
        }

        /// <summary>
        /// Removes a single scale row chosen by EPR_ID; the procedure decides whether that is a
        /// physical delete or a status change.
        /// </summary>
        public int funEliminarEscala(SqlTransaction tran)
        {
            int intResultado = 0;
            try
            {
                SqlParameter[] arrParam = new SqlParameter[3];
                int i = -1;
                i += 1; arrParam[i] = new SqlParameter("@varSentencia", "ELIMINAR");
                i += 1; arrParam[i] = new SqlParameter("@intId", EPR_ID);
                // The modifying user is passed through the parameter that the insert methods use
                // for the creating user.
                i += 1; arrParam[i] = new SqlParameter("@varUsuarioCrea", EPR_USUARIO_MODIFICA);

                if (tran == null)
                {
                    intResultado = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));
                }
                else
                {
                    intResultado = Convert.ToInt32(SqlData.Scalar(tran, strSP, arrParam));
                }
            }
            catch (Exception)
            {
                throw;
            }
            return intResultado;
        }

        /// <summary>
        /// Runs "SELECT_PRODUCTOS" on the default connection, with no transaction option, filtered
        /// by company, inventory flag, brand id and business type; all filtering happens in the
        /// procedure.
        /// </summary>
        public static DataTable funSelectProductos(int EmpId, int intInventario, int intIdMarca, string strTipoNegocio)
        {
            try
            {
                // This empty table is replaced by the result of GetData and is never returned in
                // its place.
                DataTable dtbConsulta = new DataTable();
                SqlParameter[] arrParam = new SqlParameter[5];
                int i = -1;
                i += 1; arrParam[i] = new SqlParameter("@varSentencia", "SELECT_PRODUCTOS");
                i += 1; arrParam[i] = new SqlParameter("@intIdEmp", EmpId);
                i += 1; arrParam[i] = new SqlParameter("@inventario", intInventario);
                i += 1; arrParam[i] = new SqlParameter("@intIdMarca", intIdMarca);
                i += 1; arrParam[i] = new SqlParameter("@varTipoNegocio", strTipoNegocio);

                dtbConsulta = SqlData.GetData(strSP, Constantes.BDD_PUNTO_VENTA, arrParam);

                return dtbConsulta;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static DataTable funSelectProductosEscalas(int intIdPromocion, string strValor)
        {
            try
            {
                DataTable dtbConsulta = new DataTable();
                SqlParameter[] arrParam = new SqlParameter[3];
                int i = -1;
                i += 1; arrParam[i] = new SqlParameter("@varSentencia", "SELECT_PRD_ESCALAS");
                i += 1; arrParam[i] = new SqlParameter("@intIdPromocion", intIdPromocion);
                i += 1; arrParam[i] = new SqlParameter("@varValor", strValor);

                dtbConsulta = SqlData.GetData(strSP, Constantes.BDD_PUNTO_VENTA, arrParam);

                return dtbConsulta;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the scale rows for one product inside one promotion, matched by product id
        /// rather than by code.
        /// </summary>
        public static DataTable funSelectProductosPromo(int intIdPromocion, int intIdProducto)
        {
            try
            {
                DataTable dtbConsulta = new DataTable();
                SqlParameter[] arrParam = new SqlParameter[3];
                int i = -1;
                i += 1; arrParam[i] = new SqlParameter("@varSentencia", "SELECT_ESCALAS_PRODUCTO");
                i += 1; arrParam[i] = new SqlParameter("@intIdPromocion", intIdPromocion);
                i += 1; arrParam[i] = new SqlParameter("@intIdProducto", intIdProducto);

                dtbConsulta = SqlData.GetData(strSP, Constantes.BDD_PUNTO_VENTA, arrParam);

                return dtbConsulta;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static List<clsProductoEscala> funSelectProductosLike(string strFiltro, string strSentencia)
        {
            List<clsProductoEscala> lstConsulta = new List<clsProductoEscala>();
            SqlParameter[]
                arrParam = new SqlParameter[3];
            int i = -1;
            i += 1; arrParam[i] = new SqlParameter("@varSentencia", strSentencia);
            i += 1; arrParam[i] = new SqlParameter("@varCodigo", strFiltro);
            // The using block disposes the reader even when funMake throws part-way through, so an
            // error does not leave it open.
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParam))
            {
                while (sdrReader.Read())
                {
                    // One object is built per row, in the order the procedure returns them; an
                    // empty result set yields an empty list, never null.
                    clsProductoEscala objMake = funMake(sdrReader);
                    lstConsulta.Add(objMake);
                }
            }
            return lstConsulta;
        }

        /// <summary>
        /// Fills only PRD_ID, PRODUCTO and PRD_CODIGO; every other property keeps its default, 0
        /// for numbers and null for strings.
        /// </summary>
        private static clsProductoEscala funMake(SqlDataReader sdrReader)
        {
            // PRD_ID has no DBNull check, so a null id makes Convert.ToInt32 throw, while null
            // PRODUCTO or PRD_CODIGO values become empty strings.
            clsProductoEscala objSalida = new clsProductoEscala()
            {
                PRD_ID = Convert.ToInt32(sdrReader["PRD_ID"]),
                PRODUCTO = sdrReader["PRODUCTO"] != DBNull.Value ? Convert.ToString(sdrReader["PRODUCTO"]) : "",
                PRD_CODIGO = sdrReader["PRD_CODIGO"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_CODIGO"]) : ""
            };
            return objSalida;
        }
    }
}
