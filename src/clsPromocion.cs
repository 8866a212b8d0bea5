/*
 * Reads and writes promotion data in a point-of-sale database, moving it between clsPromocion
 * objects and one stored procedure. Each method builds a SqlParameter array whose first entry,
 * @varSentencia, names the operation for the procedure to run. The remaining entries come from the
 * object's own properties or from the method's arguments. The array then goes to the SqlData
 * helper as a reader, scalar or non-query call against Constantes.BDD_PUNTO_VENTA. Reader results
 * pass row by row through private mappers, and each mapper fills only the columns its result set
 * carries into a new clsPromocion. So one class serves as filter carrier, header record,
 * product-detail row and premio row, and which properties mean anything depends on the method that
 * produced or will consume the object.
 */
using System;
using System.Collections.Generic;
using Datos;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace ConvenioLogica
{
    /// <summary>
    /// Instances are plain property bags with no validation. Instance methods read the caller's
    /// properties as parameters and return new objects rather than changing this one.
    /// </summary>
    public class clsPromocion
    {
        #region Propiedades
        
        public int? PRM_ID { get; set; }
        public string TPR_DESCRIPCION { get; set; }
        public int CAT_ID { get; set; }
        public int? MAR_ID { get; set; }
        public int? PRM_EMP_ID { get; set; }
        public string PRM_DESCRIPCION { get; set; }
        public DateTime? PRM_FECHA_INICIO { get; set; }
        public DateTime? PRM_FECHA_FIN { get; set; }
        /// <summary>
        /// The four amount properties are filled by funMake through funStringToDecimal, so a null
        /// or unparsable column arrives as -1 rather than 0.
        /// </summary>
        public decimal PRM_MONTO_MARCA { get; set; }
        public decimal PRM_MONTO_PRODUCTO { get; set; }
        public decimal PRM_MONTO_ADIC_MARCA { get; set; }
        public decimal PRM_MONTO_ADIC_PRODUCTO { get; set; }
        public decimal PRM_PTJE_DESCUENTO { get; set; }
        public int? PRM_ESTADO { get; set; }
        public string PRM_ESTADO_DESC { get; set; }
        public string PRM_USUARIO_CREA { get; set; }
        public DateTime PRM_FECHA_CREA { get; set; }
        public string PRM_USUARIO_MODIFICA { get; set; }
        public DateTime PRM_FECHA_MODIFICA { get; set; }
        public int PRM_CANTIDAD { get; set; }
        public int? TPO_ID { get; set; }
        public string TPO_DESCRIPCION { get; set; }
        public string TPO_CODIGO { get; set; }
        public int DPR_ID { get; set; }
        /// <summary>
        /// Product-unit id. funMakeDetalles, funMakePremio and funMakeProducto fill it, and
        /// funSelectFiltro, funSelectFactor, funInsertDetalle and funInsertPremio send it.
        /// </summary>
        public int? PRU_ID { get; set; }
        public decimal DPR_ESTADO { get; set; }
        public int PMIO_ID { get; set; }
        public int PMIO_CANTIDAD { get; set; }
        public decimal PMIO_ESTADO { get; set; }
        public string PRD_NOMBRE { get; set; }
        public string MAR_NOMBRE { get; set; }
        public string CAT_NOMBRE { get; set; }

        public int CNV_TER_ID { get; set; }

        /// <summary>
        /// funMakeCabecera sets this to 0 when its result set lacks the column or holds null. The
        /// detail, premio and product mappers convert it directly and throw on null.
        /// </summary>
        public int PPC_ID { get; set; }

        public decimal COST { get; set; }
        /// <summary>
        /// Nullable, yet funMakeCabecera stores 0 instead of null when the column is missing or
        /// null, so a header read back never holds null here.
        /// </summary>
        public int? PRM_TIPO_DESCUENTO { get; set; }

        public int PRU_FACTOR { get; set; }

        #endregion
        private const string strSP = "prc_ptv_mantenimiento_promocion";

        #region Métodos Select

        #region Métodos para Reporte
        /// <summary>
        /// Método encargado de obtener el listado de todas las promociones
        /// </summary>
        /// <returns>un objeto tipo lista</returns>
        public static List<clsPromocion> funSelect()
        {
            // Static, so no filter values are sent, only the SELECT_PROMOCION_OFE operation. Each
            // row is mapped as a header by funMakeCabecera, and an empty result gives an empty
            // list, never null.
            List<clsPromocion> lstPromociones = new List<clsPromocion>();
            //Settea los parámetros
            SqlParameter[] prm = new SqlParameter[1];
            // Slot pattern used throughout: index starts at -1 and is raised before each
            // assignment, so the first parameter lands in slot 0. The array length must be at
            // least the number of assignments, or the next write throws IndexOutOfRangeException.
            int index = -1;
            index = index + 1;
            prm[index] = new SqlParameter("@varSentencia", "SELECT_PROMOCION_OFE");

            // The using block disposes the reader when the loop ends or a mapper throws. A bad row
            // therefore aborts the whole call, and no partial list is returned.
            using (SqlDataReader objReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, prm))
            {
                while (objReader.Read())
                {
                    clsPromocion objPromocion = funMakeCabecera(objReader);
                    lstPromociones.Add(objPromocion);
                }
            }

            return lstPromociones;
        }

        /// <summary>
        /// Método encargado de realizar un consulta para obtener datos que se 
        /// utiliza en el Reporte de Promoción
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static DataTable funSelectReporte(string query)
        {
            // This empty table is replaced by whatever SqlData.ReaderQuery returns, so callers
            // receive that table, not this one.
            DataTable dtbReporte = new DataTable();
            // The query string goes to the helper as given, with no SqlParameter list, so the
            // table's columns are whatever the query selects.
            using (DataTable dtbConsulta = SqlData.ReaderQuery(Constantes.BDD_PUNTO_VENTA, query))
            {
                dtbReporte = dtbConsulta;
            }
            return dtbReporte;
        }

        #endregion

        /// <summary>
        /// Método encargado de filtrar por los campos detallados más abajo, tabla 
        /// de parámetros con segmentación
        /// </summary>
        /// <returns>un objeto tipo lista</returns>
        public List<clsPromocion> funSelectFiltro()
        {
            // All ten filter values are sent whether set or not. CNV_TER_ID goes out as 0 when
            // unset, and nullable ones such as MAR_ID or PRM_ESTADO go out as they stand, so how
            // an unset value affects the search is decided by the procedure. Each returned row is
            // mapped by funMakeCabecera.
            List<clsPromocion> lstPromociones = new List<clsPromocion>();
            //Settea los parámetros
            SqlParameter[] prm = new SqlParameter[10];
            int index = -1;
            index = index + 1;
            prm[index] = new SqlParameter("@varSentencia", "SELECT");

            index = index + 1;
            prm[index] = new SqlParameter("@intIdTercero", this.CNV_TER_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@intTipoPromocion", this.TPO_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdMarca", this.MAR_ID);

            index = index + 1;
            prm[index] = new SqlParameter("@datFechaInicio", this.PRM_FECHA_INICIO);
            index = index + 1;
            prm[index] = new SqlParameter("@datFechaFin", this.PRM_FECHA_FIN);

            index = index + 1;
            prm[index] = new SqlParameter("@intEstado", this.PRM_ESTADO);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdProducto", PRU_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdEmpresa", PRM_EMP_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@intTipoDescuento", PRM_TIPO_DESCUENTO);

            using (SqlDataReader objReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, prm))
            {
                while (objReader.Read())
                {
                    clsPromocion objPromocion = funMakeCabecera(objReader);
                    lstPromociones.Add(objPromocion);
                }
            }

            return lstPromociones;
        }
        /// <summary>
        /// Método encargado a traves de un select obtener un objeto por el Id
        /// sobrecargar parámetros en caso de BaseDatos
        /// </summary>
        /// <returns></returns>
        public clsPromocion funSelectById()
        {
            // Starts from an empty object, so an id that matches no row returns an instance with
            // defaults (PRM_ID null, CAT_ID 0) instead of null. Callers must check a field to
            // detect that case.
            clsPromocion objPromocion = new clsPromocion();
            //Settea los parámetros
            SqlParameter[] prm = new SqlParameter[3];
            int index = -1;
            index = index + 1;
            prm[index] = new SqlParameter("@varSentencia", "SELECT_BY_ID");
            index = index + 1;
            prm[index] = new SqlParameter("@intIdEmpresa", PRM_EMP_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdPromocion", PRM_ID);

            using (SqlDataReader objReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, prm))
            {
                while (objReader.Read())
                {
                    // Each row overwrites the previous one, so when several rows come back only
                    // the last is kept. Rows are mapped by funMake, which reads the fuller set of
                    // category, brand, amount and quantity columns rather than the header columns.
                    objPromocion = funMake(objReader);
                }
            }

            return objPromocion;
        }
        /// <summary>
        /// Método encargado de obtener el listado de productos que son parte
        /// de la promoción
        /// </summary>
        /// <returns>un objeto tipo lista</returns>
        public List<clsPromocion> funSelectProductos()
        {
            // Lists the product detail rows of promotion PRM_ID for company PRM_EMP_ID.
            // funMakeDetalles maps each row and puts the row's discount into PRM_PTJE_DESCUENTO.
            List<clsPromocion> lstProductos = new List<clsPromocion>();
            //Settea los parámetros
            SqlParameter[] prm = new SqlParameter[3];
            int index = -1;
            index = index + 1;
            prm[index] = new SqlParameter("@varSentencia", "SELECT_PROM_PRODUCTO");
            index = index + 1;
            prm[index] = new SqlParameter("@intIdPromocion", PRM_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdEmpresa", PRM_EMP_ID);

            using (SqlDataReader objReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, prm))
            {
                while (objReader.Read())
                {
                    clsPromocion objProducto = funMakeDetalles(objReader);
                    lstProductos.Add(objProducto);
                }
            }

            return lstProductos;
        }
        /// <summary>
        /// Método encargado de obtener el listado de premios que son parte
        /// de la promoción
        /// </summary>
        /// <returns>un objeto tipo lista</returns>
        public List<clsPromocion> funSelectPremios()
        {
            // Same shape as funSelectProductos, but it uses SELECT_PROM_PREMIO and funMakePremio,
            // and PMIO_ID identifies each premio row.
            List<clsPromocion> lstPremios = new List<clsPromocion>();
            //Settea los parámetros
            SqlParameter[] prm = new SqlParameter[3];
            int index = -1;
            index = index + 1;
            prm[index] = new SqlParameter("@varSentencia", "SELECT_PROM_PREMIO");
            index = index + 1;
            prm[index] = new SqlParameter("@intIdPromocion", PRM_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdEmpresa", PRM_EMP_ID);

            using (SqlDataReader objReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, prm))
            {
                while (objReader.Read())
                {
                    clsPromocion objPremio = funMakePremio(objReader);
                    lstPremios.Add(objPremio);
                }
            }

            return lstPremios;
        }
        /// <summary>
        /// Método encargado a traves de un select obtener un objeto por el Id
        /// sobrecargar parámetros en caso de BaseDatos
        /// </summary>
        /// <returns></returns>
        public clsPromocion funSelectProducto(int intProductoUnidad, int intProductoPrecio, int intIdEmpresa, int intIdEmpresaPadre)
        {
            // Looks up one product from the four arguments alone (unit, price, company, parent
            // company) and ignores this instance's properties. No rows leaves an empty object, and
            // several rows keep the last, which funMakeProducto reduces to PRU_ID, PRD_NOMBRE and
            // PPC_ID.
            clsPromocion objPromocion = new clsPromocion();
            //Settea los parámetros
            SqlParameter[] prm = new SqlParameter[5];
            int index = -1;
            index = index + 1;
            prm[index] = new SqlParameter("@varSentencia", "SELECT_PRODUCTO");
            index = index + 1;
            prm[index] = new SqlParameter("@intIdEmpresa", intIdEmpresa);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdEmpresaPadre", intIdEmpresaPadre);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdProductounidad", intProductoUnidad);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdProductoPrecio", intProductoPrecio);

            using (SqlDataReader objReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, prm))
            {
                while (objReader.Read())
                {
                    objPromocion = funMakeProducto(objReader);
                }
            }

            return objPromocion;
        }

        /// <summary>
        /// Método encargado de selecionar el factor
        /// </summary>
        public int funSelectFactor()
        {
            //Settea los parámetros
            SqlParameter[] prm = new SqlParameter[3];
            // Asks for a single factor for product unit PRU_ID within PRM_EMP_ID.
            int index = -1;
            index = index + 1;
            prm[index] = new SqlParameter("@varSentencia", "SELECT FACTOR");
            index = index + 1;
            prm[index] = new SqlParameter("@intIdProductounidad", this.PRU_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdEmpresa", PRM_EMP_ID);

            // Convert.ToInt32 turns a null scalar into 0 but throws on DBNull, so what
            // SqlData.Scalar returns for a missing value decides between 0 and an exception.
            return Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, prm));
        }

        /// <summary>
        /// Método encargado de selecionar el producto unidad
        /// </summary>
        public int funSelectProdUnid()
        {
            //Settea los parámetros
            SqlParameter[] prm = new SqlParameter[3];
            // Sends only the operation name and the company id. The scalar result is converted to
            // int under the same rules as in funSelectFactor.
            int index = -1;
            index = index + 1;
            prm[index] = new SqlParameter("@varSentencia", "SELECT PRODUCTO UNIDAD");
            index = index + 1;
            prm[index] = new SqlParameter("@intIdEmpresa", PRM_EMP_ID);

            return Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, prm));


        }

        /// <summary>
        /// Método encargado de obtener el listado de todos los descuentos marca
        /// </summary>
        /// <returns>un objeto tipo lista</returns>
        public List<clsPromocion> funSelectPromMarcas()
        {
            // Filters by MAR_ID alone. Rows are mapped as headers, so each item carries MAR_NOMBRE
            // but leaves MAR_ID null.
            List<clsPromocion> lstPromociones = new List<clsPromocion>();

            //Settea los parámetros
            SqlParameter[] prm = new SqlParameter[2];
            int index = -1;
            index = index + 1;
            prm[index] = new SqlParameter("@varSentencia", "SELECT_PROM_MARCAS");
            index = index + 1;
            prm[index] = new SqlParameter("@intIdMarca", this.MAR_ID);

            using (SqlDataReader objReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, prm))
            {
                while (objReader.Read())
                {
                    clsPromocion objPromocion = funMakeCabecera(objReader);
                    lstPromociones.Add(objPromocion);
                }
            }

            return lstPromociones;
        }
        /// <summary>
        /// Método encargado de obtener el listado de promociones por categoría
        /// </summary>
        /// <returns>un objeto tipo lista</returns>
        public List<clsPromocion> funSelectPromCategoria()
        {
            // Filters by CAT_ID alone; because CAT_ID is a non-nullable int, an instance that
            // never set it sends 0. Items are mapped as headers and carry neither CAT_ID nor
            // CAT_NOMBRE.
            List<clsPromocion> lstPromociones = new List<clsPromocion>();

            //Settea los parámetros
            SqlParameter[] prm = new SqlParameter[2];
            int index = -1;
            index = index + 1;
            prm[index] = new SqlParameter("@varSentencia", "SELECT_PROM_CATEGORIA");
            index = index + 1;
            prm[index] = new SqlParameter("@intIdCategoria", this.CAT_ID);

            using (SqlDataReader objReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, prm))
            {
                while (objReader.Read())
                {
                    clsPromocion objPromocion = funMakeCabecera(objReader);
                    lstPromociones.Add(objPromocion);
                }
            }

            return lstPromociones;
        }

        #endregion
        #region Métodos Update

        /// <summary>
        /// Método encargado de actulizar un registro en la base de datos
        /// sobrecargar parámetros en caso de BaseDatos
        /// </summary>
        /// <returns></returns>
        public int funUpdate()
        {
            // Sends the editable header fields of promotion PRM_ID in company PRM_EMP_ID,
            // including PRM_USUARIO_MODIFICA as the user. TPO_ID, CNV_TER_ID and PRM_CANTIDAD are
            // not in the parameter list.
            int intRow = new int();
            //Settea los parámetros
            SqlParameter[] prm = new SqlParameter[16];
            int index = -1;
            index = index + 1;
            prm[index] = new SqlParameter("@varSentencia", "UPDATE");
            index = index + 1;
            prm[index] = new SqlParameter("@intIdEmpresa", this.PRM_EMP_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@intEstado", this.PRM_ESTADO);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdPromocion", this.PRM_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@varUsuarioModifica", this.PRM_USUARIO_MODIFICA);

            index = index + 1;
            prm[index] = new SqlParameter("@varDescripcion", this.PRM_DESCRIPCION);
            index = index + 1;
            prm[index] = new SqlParameter("@decPorcentajeDescuento", this.PRM_PTJE_DESCUENTO);
            index = index + 1;
            prm[index] = new SqlParameter("@datFechaInicio", this.PRM_FECHA_INICIO);
            index = index + 1;
            prm[index] = new SqlParameter("@datFechaFin", this.PRM_FECHA_FIN);
            index = index + 1;
            prm[index] = new SqlParameter("@intTipoDescuento", this.PRM_TIPO_DESCUENTO);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdCategoria", this.CAT_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdMarca", this.MAR_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@decMontoMarca", this.PRM_MONTO_MARCA);
            index = index + 1;
            prm[index] = new SqlParameter("@decMontoProducto", this.PRM_MONTO_PRODUCTO);
            index = index + 1;
            prm[index] = new SqlParameter("@decMontoAdicMarca", this.PRM_MONTO_ADIC_MARCA);
            index = index + 1;
            prm[index] = new SqlParameter("@decMontoAdicProducto", this.PRM_MONTO_ADIC_PRODUCTO);

            // The procedure's scalar becomes the result. Convert.ToInt32 maps a null scalar to 0,
            // so a 0 alone does not show whether the procedure returned anything.
            intRow = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, prm));

            return intRow;
        }

        /// <summary>
        /// Método encargado de actulizar un registro en la base de datos
        /// sobrecargar parámetros en caso de BaseDatos
        /// </summary>
        /// <returns></returns>
        public int funUpdateFechaFin()
        {
            // Sends only the end date, the modifying user and the promotion and company ids. The
            // call is a non-query, so the result is whatever count SqlData.NonQuery reports,
            // converted to int.
            int intRow = new int();
            //Settea los parámetros
            SqlParameter[] prm = new SqlParameter[5];
            int index = -1;
            index = index + 1;
            prm[index] = new SqlParameter("@varSentencia", "UPDATE_FECHA_FIN");
            index = index + 1;
            prm[index] = new SqlParameter("@intIdPromocion", this.PRM_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@varUsuarioModifica", this.PRM_USUARIO_MODIFICA);
            index = index + 1;
            prm[index] = new SqlParameter("@datFechaFin", this.PRM_FECHA_FIN);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdEmpresa", this.PRM_EMP_ID);

            // Convert.ToInt32 accepts any numeric type the helper returns, and a null becomes 0.
            intRow = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, prm));

            return intRow;
        }

        #endregion
        #region Métodos Insert
        /// <summary>
        /// Método encargado de insertar un registro en la base da datos, se
        /// debe sobrecargar los parámetros adicinales en caso de ser BD.
        /// </summary>
        /// <returns></returns>
        public int funInsert()
        {
            // Creates a promotion header from this instance. Properties left unset go out at their
            // defaults: 0 for CAT_ID, CNV_TER_ID and PRM_CANTIDAD, and null for MAR_ID or TPO_ID.
            int intId = new int();
            //Settea los parámetros
            SqlParameter[] prm = new SqlParameter[19];
            int index = -1;
            index = index + 1;
            prm[index] = new SqlParameter("@varSentencia", "INSERT");
            index = index + 1;
            prm[index] = new SqlParameter("@intIdEmpresa", this.PRM_EMP_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@intEstado", this.PRM_ESTADO);
            index = index + 1;
            prm[index] = new SqlParameter("@varUsuarioCrea", this.PRM_USUARIO_CREA);

            index = index + 1;
            prm[index] = new SqlParameter("@intTipoPromocion", this.TPO_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@varDescripcion", this.PRM_DESCRIPCION);
            index = index + 1;
            prm[index] = new SqlParameter("@datFechaInicio", this.PRM_FECHA_INICIO);
            index = index + 1;
            prm[index] = new SqlParameter("@datFechaFin", this.PRM_FECHA_FIN);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdTercero", this.CNV_TER_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@intTipoDescuento", this.PRM_TIPO_DESCUENTO);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdCategoria", this.CAT_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdMarca", this.MAR_ID);

            index = index + 1;
            prm[index] = new SqlParameter("@decMontoMarca", this.PRM_MONTO_MARCA);
            index = index + 1;
            prm[index] = new SqlParameter("@decMontoProducto", this.PRM_MONTO_PRODUCTO);
            index = index + 1;
            prm[index] = new SqlParameter("@decMontoAdicMarca", this.PRM_MONTO_ADIC_MARCA);
            index = index + 1;
            prm[index] = new SqlParameter("@decMontoAdicProducto", this.PRM_MONTO_ADIC_PRODUCTO);

            index = index + 1;
            prm[index] = new SqlParameter("@decPorcentajeDescuento", this.PRM_PTJE_DESCUENTO);

            index = index + 1;
            prm[index] = new SqlParameter("@intCantidad", this.PRM_CANTIDAD);

            index = index + 1;
            // PRM_ID is sent as well, and it may still be null for a header that has not been
            // stored yet.
            prm[index] = new SqlParameter("@intIdPromocion", this.PRM_ID);

            // funInsert does not copy this scalar into PRM_ID, while funInsertDetalle and
            // funInsertPremio read PRM_ID. Any id those rows need must be assigned to PRM_ID by
            // the caller between the calls.
            intId = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, prm));

            return intId;
        }

        #region Método para Validar que el producto no exista en otra promoción

        /// <summary>
        /// Sends SELECT_PRODUCTO_PMP with only the given product unit, no company or promotion id,
        /// and returns the scalar as an int, where null becomes 0.
        /// </summary>
        public int funSelectValidaProductoPromocion(int intIdProductoUnidad)
        {
            SqlParameter[] prm = new SqlParameter[2];
            int index = -1;
            index = index + 1;
            prm[index] = new SqlParameter("@varSentencia", "SELECT_PRODUCTO_PMP");
            index = index + 1;
            prm[index] = new SqlParameter("@intIdProductounidad", intIdProductoUnidad);
            return Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, prm));
        }

        /// <summary>
        /// Método encargado de actulizar un registro en la base de datos
        /// sobrecargar parámetros en caso de BaseDatos
        /// </summary>
        /// <returns></returns>
        public int funUpdateEstado(int intIdProductounidad, string strUsuario)
        {
            // Takes everything from its arguments, ignoring this instance's properties. Unlike the
            // other updates it passes no promotion or company id, so UPDATE_ESTADO works from the
            // product unit and user alone.
            int intRow = new int();
            //Settea los parámetros
            SqlParameter[] prm = new SqlParameter[3];
            int index = -1;
            index = index + 1;
            prm[index] = new SqlParameter("@varSentencia", "UPDATE_ESTADO");
            index = index + 1;
            prm[index] = new SqlParameter("@intIdProductounidad", intIdProductounidad);
            index = index + 1;
            prm[index] = new SqlParameter("@varUsuarioModifica", strUsuario);

            intRow = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, prm));

            return intRow;
        }
        #endregion

        /// <summary>
        /// Método encargado de insertar un registro en la base da datos, se
        /// debe sobrecargar los parámetros adicinales en caso de ser BD.
        /// </summary>
        /// <returns></returns>
        public int funInsertDetalle()
        {
            // Inserts one product row under promotion PRM_ID. PRU_ID, PPC_ID, PRU_FACTOR and
            // PRM_PTJE_DESCUENTO should be set first, along with DPR_ESTADO, which is the state
            // sent for this row instead of PRM_ESTADO. The return is the procedure's scalar
            // converted to int.
            int intId = new int();
            //Settea los parámetros
            SqlParameter[] prm = new SqlParameter[9];
            int index = -1;
            index = index + 1;
            prm[index] = new SqlParameter("@varSentencia", "INSERT_DETALLE");
            index = index + 1;
            prm[index] = new SqlParameter("@intIdEmpresa", this.PRM_EMP_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@varUsuarioCrea", this.PRM_USUARIO_CREA);
            index = index + 1;
            prm[index] = new SqlParameter("@decPorcentajeDescuento", this.PRM_PTJE_DESCUENTO);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdProductounidad", this.PRU_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdPromocion", this.PRM_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@intEstado", this.DPR_ESTADO);

            index = index + 1;
            prm[index] = new SqlParameter("@intIdProductoPrecio", PPC_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@intFactor", PRU_FACTOR);

            intId = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, prm));

            return intId;
        }

        /// <summary>
        /// Método encargado de insertar un registro en la base da datos, se
        /// debe sobrecargar los parámetros adicinales en caso de ser BD.
        /// </summary>
        /// <returns></returns>
        public int funInsertPremio()
        {
            // Works like funInsertDetalle, but for a premio row: PMIO_CANTIDAD goes as
            // @intCantidad and PMIO_ESTADO as @intEstado.
            int intId = new int();
            //Settea los parámetros
            SqlParameter[] prm = new SqlParameter[10];
            int index = -1;
            index = index + 1;
            prm[index] = new SqlParameter("@varSentencia", "INSERT_PREMIO");
            index = index + 1;
            prm[index] = new SqlParameter("@intIdEmpresa", this.PRM_EMP_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@varUsuarioCrea", this.PRM_USUARIO_CREA);
            index = index + 1;
            prm[index] = new SqlParameter("@decPorcentajeDescuento", this.PRM_PTJE_DESCUENTO);
            index = index + 1;
            prm[index] = new SqlParameter("@intCantidad", this.PMIO_CANTIDAD);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdProductounidad", this.PRU_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdPromocion", this.PRM_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@intEstado", this.PMIO_ESTADO);


            index = index + 1;
            prm[index] = new SqlParameter("@intIdProductoPrecio", PPC_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@intFactor", PRU_FACTOR);

            intId = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, prm));

            return intId;
        }

        /// <summary>
        /// Método encargado de actulizar un registro en la base de datos
        /// sobrecargar parámetros en caso de BaseDatos
        /// </summary>
        /// <returns></returns>
        public int funUpdateTodosProductos()
        {
            // Sends the promotion id with PRM_USUARIO_CREA, not PRM_USUARIO_MODIFICA, as the user
            // for the UPDATE_PROMOCION_PRODUCTO_TODOS operation. The result is the NonQuery count
            // converted to int.
            int intRow = new int();
            //Settea los parámetros
            SqlParameter[] prm = new SqlParameter[16];
            int index = -1;
            index = index + 1;
            prm[index] = new SqlParameter("@varSentencia", "UPDATE_PROMOCION_PRODUCTO_TODOS");
            index = index + 1;
            prm[index] = new SqlParameter("@intIdPromocion", this.PRM_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@varUsuarioCrea", this.PRM_USUARIO_CREA);

            intRow = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, prm));

            return intRow;
        }

        /// <summary>
        /// Método encargado de actulizar un registro en la base de datos
        /// sobrecargar parámetros en caso de BaseDatos
        /// </summary>
        /// <returns></returns>
        public int funUpdateEstadoFechaFin()
        {
            // Sends no promotion id, only the modifying user and PRM_EMP_ID, so these parameters
            // narrow the operation to a company and nothing finer.
            int intRow = new int();
            //Settea los parámetros
            SqlParameter[] prm = new SqlParameter[3];
            int index = -1;
            index = index + 1;
            prm[index] = new SqlParameter("@varSentencia", "UPDATE_ESTADO_FECHA_FIN");
            index = index + 1;
            prm[index] = new SqlParameter("@varUsuarioModifica", this.PRM_USUARIO_MODIFICA);
            index = index + 1;
            prm[index] = new SqlParameter("@intIdEmpresa", this.PRM_EMP_ID);

            intRow = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, prm));

            return intRow;
        }
        /// <summary>
        /// Método encargado de actulizar un registro en la base de datos
        /// sobrecargar parámetros en caso de BaseDatos
        /// </summary>
        /// <returns></returns>
        public int funUpdateTodosBonificacion()
        {
            // Mirrors funUpdateTodosProductos for UPDATE_PROMOCION_BONIFICACION_TODOS, again
            // passing PRM_USUARIO_CREA as the user.
            int intRow = new int();
            //Settea los parámetros
            SqlParameter[] prm = new SqlParameter[16];
            int index = -1;
            index = index + 1;
            prm[index] = new SqlParameter("@varSentencia", "UPDATE_PROMOCION_BONIFICACION_TODOS");
            index = index + 1;
            prm[index] = new SqlParameter("@intIdPromocion", this.PRM_ID);
            index = index + 1;
            prm[index] = new SqlParameter("@varUsuarioCrea", this.PRM_USUARIO_CREA);

            intRow = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, prm));

            return intRow;
        }
        /// <summary>
        /// Método encargado de inportar los datos desde un SqlReader al objeto
        /// correspondiente.
        /// </summary>
        /// <param name="sdrReader"></param>
        /// <returns></returns>
        private static clsPromocion funMakeCabecera(SqlDataReader sdrReader)
        {
            // Maps the header rows for funSelect, funSelectFiltro, funSelectPromMarcas and
            // funSelectPromCategoria. Null text columns become empty strings. Id, date and state
            // columns are converted directly, so a null in any of them throws and ends the whole
            // read.
            clsPromocion objPromocion = new clsPromocion();

            objPromocion.PRM_EMP_ID = Convert.ToInt32(sdrReader["PRM_EMP_ID"]);

            objPromocion.MAR_NOMBRE = sdrReader["MAR_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["MAR_NOMBRE"]) : "";
            objPromocion.PRM_DESCRIPCION = sdrReader["PRM_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PRM_DESCRIPCION"]) : "";
            objPromocion.PRM_ID = Convert.ToInt32(sdrReader["PRM_ID"]);
            objPromocion.TPO_ID = Convert.ToInt32(sdrReader["TPO_ID"]);
            objPromocion.TPO_CODIGO = Convert.ToString(sdrReader["TPO_CODIGO"]);
            objPromocion.PRM_FECHA_INICIO = Convert.ToDateTime(sdrReader["PRM_FECHA_INICIO"]);
            objPromocion.PRM_FECHA_FIN = Convert.ToDateTime(sdrReader["PRM_FECHA_FIN"]);
            objPromocion.TPO_DESCRIPCION = sdrReader["TPO_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["TPO_DESCRIPCION"]) : "";
            objPromocion.PRM_ESTADO = Convert.ToInt32(sdrReader["PRM_ESTADO"]);

            //Si hay excepcion, se refiere a que estoy consultando los productos
            try
            {
                // A missing column makes the reader indexer throw IndexOutOfRangeException, and a
                // null makes Convert.ToInt32 throw InvalidCastException. Both are caught and
                // become 0, so one mapper can serve result sets with or without this column.
                objPromocion.PPC_ID = Convert.ToInt32(sdrReader["PPC_ID"]);
            }
            catch
            {
                objPromocion.PPC_ID = 0;
            }

            //Si hay excepcion, se refiere a que estoy consultando los productos
            try
            {
                // Same catch-all as for PPC_ID, so an absent or null discount type becomes 0
                // rather than null. The bare catch also swallows any other conversion error here.
                objPromocion.PRM_TIPO_DESCUENTO = Convert.ToInt32(sdrReader["PRM_TIPO_DESCUENTO"]);
            }
            catch
            {
                objPromocion.PRM_TIPO_DESCUENTO = 0;
            }

            return objPromocion;
        }

        private static clsPromocion funMakeReporte(SqlDataReader sdrReader)
        {
            // Maps a subset of the header: no company id, brand name, PPC_ID or discount type.
            // Null text becomes empty, and the other columns are converted directly and throw on
            // null.
            clsPromocion objPromocion = new clsPromocion();

            objPromocion.PRM_DESCRIPCION = sdrReader["PRM_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PRM_DESCRIPCION"]) : "";
            objPromocion.PRM_ID = Convert.ToInt32(sdrReader["PRM_ID"]);
            objPromocion.TPO_ID = Convert.ToInt32(sdrReader["TPO_ID"]);
            objPromocion.TPO_CODIGO = Convert.ToString(sdrReader["TPO_CODIGO"]);
            objPromocion.PRM_FECHA_INICIO = Convert.ToDateTime(sdrReader["PRM_FECHA_INICIO"]);
            objPromocion.PRM_FECHA_FIN = Convert.ToDateTime(sdrReader["PRM_FECHA_FIN"]);
            objPromocion.TPO_DESCRIPCION = sdrReader["TPO_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["TPO_DESCRIPCION"]) : "";
            objPromocion.PRM_ESTADO = Convert.ToInt32(sdrReader["PRM_ESTADO"]);
            return objPromocion;
        }

        /// <summary>
        /// Método encargado de convertir un string de una celda a Decimal
        /// </summary>
        /// <param name="strValor"></param>
        /// <returns></returns>
        public static decimal funStringToDecimal(string strValor)
        {
            // Only a decimal point and group separators are allowed. A leading sign or surrounding
            // whitespace fails the parse, so "-5", " 5" and an empty string all return -1.
            NumberStyles styles = NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands;
            // Fixing en-US makes '.' the decimal point and ',' the group separator whatever the
            // thread's culture, so "1,234.50" gives 1234.50.
            CultureInfo provider = CultureInfo.CreateSpecificCulture("en-US");

            decimal num;
            if (decimal.TryParse(strValor, styles, provider, out num))
            {
                return num;
            }
            else
            {
                // Signs are rejected, so a successful parse is never negative, and a -1 here
                // always means the text did not parse.
                return -1;
            }
        }

        /// <summary>
        /// Método encargado de inportar los datos desde un SqlReader al objeto
        /// correspondiente.
        /// </summary>
        /// <param name="sdrReader"></param>
        /// <returns></returns>
        private static clsPromocion funMake(SqlDataReader sdrReader)
        {
            // Maps the full promotion for funSelectById. CAT_ID, CNV_TER_ID, MAR_ID, the dates and
            // the state are converted directly and throw on null. The names default to empty
            // strings and PRM_CANTIDAD defaults to 0.
            clsPromocion objPromocion = new clsPromocion();

            objPromocion.CAT_ID = Convert.ToInt32(sdrReader["CAT_ID"]);
            objPromocion.CNV_TER_ID = Convert.ToInt32(sdrReader["CNV_TER_ID"]);
            objPromocion.MAR_ID = Convert.ToInt32(sdrReader["MAR_ID"]);
            objPromocion.PRM_DESCRIPCION = sdrReader["PRM_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PRM_DESCRIPCION"]) : "";
            objPromocion.CAT_NOMBRE = sdrReader["CAT_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["CAT_NOMBRE"]) : "";
            objPromocion.MAR_NOMBRE = sdrReader["MAR_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["MAR_NOMBRE"]) : "";
            objPromocion.PRM_FECHA_INICIO = Convert.ToDateTime(sdrReader["PRM_FECHA_INICIO"]);
            objPromocion.PRM_FECHA_FIN = Convert.ToDateTime(sdrReader["PRM_FECHA_FIN"]);
            objPromocion.PRM_ESTADO = Convert.ToInt32(sdrReader["PRM_ESTADO"]);
            // Each amount is turned into text and then parsed. DBNull.Value.ToString() gives an
            // empty string, so a null percentage or amount becomes -1.
            objPromocion.PRM_PTJE_DESCUENTO = funStringToDecimal(sdrReader["PRM_PTJE_DESCUENTO"].ToString());
            objPromocion.PRM_MONTO_MARCA = funStringToDecimal(sdrReader["PRM_MONTO_MARCA"].ToString());
            objPromocion.PRM_MONTO_PRODUCTO = funStringToDecimal(sdrReader["PRM_MONTO_PRODUCTO"].ToString());
            objPromocion.PRM_MONTO_ADIC_MARCA = funStringToDecimal(sdrReader["PRM_MONTO_ADIC_MARCA"].ToString());
            objPromocion.PRM_MONTO_ADIC_PRODUCTO = funStringToDecimal(sdrReader["PRM_MONTO_ADIC_PRODUCTO"].ToString());
            objPromocion.PRM_CANTIDAD = sdrReader["PRM_CANTIDAD"] != DBNull.Value ? Convert.ToInt32(sdrReader["PRM_CANTIDAD"]) : 0;

            return objPromocion;
        }

        /// <summary>
        /// Método encargado de inportar los datos desde un SqlReader al objeto
        /// correspondiente.
        /// </summary>
        /// <param name="sdrReader"></param>
        /// <returns></returns>
        private static clsPromocion funMakeDetalles(SqlDataReader sdrReader)
        {
            // Maps a product detail row. Only the discount and product name tolerate null,
            // becoming 0 and an empty string. DPR_ID, PRU_ID, PPC_ID, COST and PRU_FACTOR are
            // converted directly and throw on null.
            clsPromocion objPromocion = new clsPromocion();

            objPromocion.DPR_ID = Convert.ToInt32(sdrReader["DPR_ID"]);
            objPromocion.PRU_ID = Convert.ToInt32(sdrReader["PRU_ID"]);
            // The row's own DPR_PTJE_DESCUENTO is stored in PRM_PTJE_DESCUENTO, so callers read a
            // detail's discount from that property.
            objPromocion.PRM_PTJE_DESCUENTO = sdrReader["DPR_PTJE_DESCUENTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["DPR_PTJE_DESCUENTO"]) : 0;
            objPromocion.PRD_NOMBRE = sdrReader["PRD_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_NOMBRE"]) : "";

            objPromocion.PPC_ID = Convert.ToInt32(sdrReader["PPC_ID"]);

            objPromocion.COST = Convert.ToDecimal(sdrReader["COST"]);

            objPromocion.PRU_FACTOR = Convert.ToInt32(sdrReader["PRU_FACTOR"]);

            return objPromocion;
        }

        /// <summary>
        /// Método encargado de inportar los datos desde un SqlReader al objeto
        /// correspondiente.
        /// </summary>
        /// <param name="sdrReader"></param>
        /// <returns></returns>
        private static clsPromocion funMakePremio(SqlDataReader sdrReader)
        {
            // Mirrors funMakeDetalles for premio rows, with PMIO_ID in place of DPR_ID and
            // PMIO_PTJE_DESCUENTO stored in PRM_PTJE_DESCUENTO.
            clsPromocion objPromocion = new clsPromocion();

            objPromocion.PMIO_ID = Convert.ToInt32(sdrReader["PMIO_ID"]);
            objPromocion.PRU_ID = Convert.ToInt32(sdrReader["PRU_ID"]);
            objPromocion.PRM_PTJE_DESCUENTO = sdrReader["PMIO_PTJE_DESCUENTO"] != DBNull.Value ? Convert.ToDecimal(sdrReader["PMIO_PTJE_DESCUENTO"]) : 0;
            objPromocion.PRD_NOMBRE = sdrReader["PRD_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_NOMBRE"]) : "";

            objPromocion.PPC_ID = Convert.ToInt32(sdrReader["PPC_ID"]);
            objPromocion.COST = Convert.ToDecimal(sdrReader["COST"]);

            objPromocion.PRU_FACTOR = Convert.ToInt32(sdrReader["PRU_FACTOR"]);

            return objPromocion;
        }

        /// <summary>
        /// Método encargado de inportar los datos desde un SqlReader al objeto
        /// correspondiente.
        /// </summary>
        /// <param name="sdrReader"></param>
        /// <returns></returns>
        private static clsPromocion funMakeProducto(SqlDataReader sdrReader)
        {
            // Fills only PRU_ID, PRD_NOMBRE and PPC_ID. PRU_ID and PPC_ID throw on null, and a
            // null name becomes an empty string.
            clsPromocion objPromocion = new clsPromocion();

            objPromocion.PRU_ID = Convert.ToInt32(sdrReader["PRU_ID"]);
            objPromocion.PRD_NOMBRE = sdrReader["PRD_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_NOMBRE"]) : "";

            objPromocion.PPC_ID = Convert.ToInt32(sdrReader["PPC_ID"]);

            return objPromocion;
        }

        /// <summary>
        /// Método encargado de inportar los datos desde un SqlReader al objeto
        /// correspondiente.
        /// </summary>
        /// <param name="sdrReader"></param>
        /// <returns></returns>
        private static clsPromocion funMakeCombo(SqlDataReader sdrReader)
        {
            // Carries only the description, empty when null, and leaves every other property at
            // its default.
            clsPromocion objPromocion = new clsPromocion();

            objPromocion.PRM_DESCRIPCION = sdrReader["PRM_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PRM_DESCRIPCION"]) : "";

            return objPromocion;
        }

        #endregion
    }
}
