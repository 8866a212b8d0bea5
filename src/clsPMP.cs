/*
 * Reads and writes product promotion records through one stored procedure, strSP, in the database
 * named by Constantes.BDD_PUNTO_VENTA. Each call sends the text in @varSentencia first to pick the
 * operation. The same class is both the input carrier, whose properties the instance methods copy
 * into SqlParameter arrays, and the row type that the private static funMake mappers build from
 * each SqlDataReader row. List queries read rows through SqlData.Reader and map each one, single
 * values and inserts go through SqlData.Scalar, and updates go through SqlData.NonQuery. No
 * property is checked before it is sent, so callers set the fields a method reads before calling
 * it.
 */
using System;
using System.Collections.Generic;
using Datos;
using System.Data.SqlClient;

namespace ConvenioLogica
{
    /// <summary>
    /// Each mapper fills only the columns its query returns, and the other properties keep their
    /// defaults: 0 for int, null for string and DateTime.MinValue for DateTime. Code that reads a
    /// list entry has to know which method produced it before trusting any field.
    /// </summary>
    public class clsPMP
    {
        /// <summary>
        /// Almacena el nombre del procedimiento almacenado
        /// </summary>
        const string strSP = "prc_ptv_mantenimiento_PMP";
        /// <summary>
        /// Almacena la PROMOCION
        /// </summary>
        public string TPR_DESCRIPCION { get; set; }
       /// <summary>
       /// Almacena la PROMOCION
       /// </summary>
        public int PMP_ID { get; set; }
        /// <summary>
        /// Almacena el PROUNIDAD
        /// </summary>
        public int PRU_ID { get; set; }
        /// <summary>
        /// Almacena la PROVEEDOR (EMPRESAID)
        /// </summary>
        public int PMP_EMP_ID { get; set; }
        /// <summary>
        /// Almacena el CLIENTE (TERID)
        /// </summary>
        public int TER_ID { get; set; }
        /// <summary>
        /// Almacena el NOMBRE_TERCERO (TERID)
        /// </summary>
        public string TER_NOMBRE { get; set; }
        /// <summary>
        /// Almacena la DESCRIPCION
        /// </summary>
        public string PMP_DESCRIPCION { get; set; }
        /// <summary>
        /// Almacena la NOMBRE_PRODUCTO (PRODUCTO O PROUNIDAD)
        /// </summary>
        public string PRD_NOMBRE { get; set; }
        /// <summary>
        /// Almacena la CANTIDAD
        /// </summary>
        public int PMP_CANTIDAD { get; set; }
        /// <summary>
        /// Almacena la BONIFICACION
        /// </summary>
        public int PMP_BONIFICACION { get; set; }
        /// <summary>
        /// Almacena la FECHA DE INICIO
        /// </summary>
        public string PMP_FECHA_INICIO { get; set; }
        /// <summary>
        /// Almacena la FECHA DE FIN
        /// </summary>
        public string PMP_FECHA_FIN { get; set; }
        /// <summary>
        /// Almacena la CANTIDAD DE CONTROL
        /// </summary>
        public int PMP_CANTIDAD_CONTROL { get; set; }
        /// <summary>
        /// Almacena la DIAS CONTROL
        /// </summary>
        public int PMP_DIAS_CONTROL { get; set; }
        /// <summary>
        /// Almacena la ESTADO
        /// </summary>
        public string PMP_ESTADO { get; set; }
        /// <summary>
        /// Almacena la ESTADO
        /// </summary>
        public string PMP_ESTADO_DESC { get; set; }
        /// <summary>
        /// Almacena la CREA
        /// </summary>
        public string PMP_USUARIO_CREA { get; set; }
        /// <summary>
        /// Almacena la FECHA_CREA
        /// </summary>
        public DateTime PMP_FECHA_CREA { get; set; }
        /// <summary>
        /// Almacena la MODIFICA
        /// </summary>
        public string PMP_USUARIO_MODIFICA { get; set; }
        /// <summary>
        /// Almacena la FECHA_MODIFICA
        /// </summary>
        public DateTime PMP_FECHA_MODIFICA { get; set; }
        /// <summary>
        /// Almacena el PRODUCTO
        /// </summary>
        public int PRD_ID { get; set; }
       /// <summary>
       /// Almacena la CANTIDAD de PKA
       /// </summary>
        public int PKA_CANTIDAD { get; set; }

        public string PMP_FECHA_REPOSICION { get; set; }

        #region CONSULTAR LISTADO DE PROMOCION DE PRODUCTO
        /// <summary>
        /// Método que retorna una lista de objetos clsPMP
        /// </summary>
        /// <returns>Lista de objetos clsPMP</returns>
        public List<clsPMP> funSelectFiltro()
        {
            // The list is created before the query, so a call that returns no rows gives an empty
            // list, not null.
            List<clsPMP> lstclsPromocionProducto = new List<clsPMP>();
            // Six slots for the six parameters below. intCont starts at -1 and is raised before
            // every assignment, so the first parameter lands at index 0 and each next one in the
            // following slot. Every method in the class builds its array this way.
            SqlParameter[] arrParam = new SqlParameter[6];
            int intCont = -1;

            intCont += 1;
            // Every method calls the same strSP and differs in this first value, so the text must
            // stay exactly as written for the call to reach the filtered listing.
            arrParam[intCont] = new SqlParameter("@varSentencia", "SELECT");

            intCont += 1;
            // The filters come from the instance, not from arguments: PMP_EMP_ID goes as
            // @intIdEmpresaPadre and TER_ID as @intIdProveedor, so the caller sets them before
            // calling.
            arrParam[intCont] = new SqlParameter("@intIdEmpresaPadre", PMP_EMP_ID);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdProveedor", TER_ID);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdProductounidad", PRU_ID);

            intCont += 1;
            // PRD_ID is sent under the name @intTipoProducto.
            arrParam[intCont] = new SqlParameter("@intTipoProducto", PRD_ID);
          
            intCont += 1;
            // PMP_ESTADO is a string property, so SqlParameter infers a text type from the value
            // even though the name carries the int prefix.
            arrParam[intCont] = new SqlParameter("@intEstado", PMP_ESTADO);
           

            // The using block disposes the reader when the loop ends or when an exception escapes
            // from a mapper.
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParam))
            {
                while (sdrReader.Read())
                {
                    // funMakeProducto needs the full column set, including PMP_FECHA_REPOSICION
                    // and PMP_TER_ID. A NULL in any column it converts without a DBNull check
                    // makes Convert throw, and the whole list is lost.
                    clsPMP objclsPromocionProducto = funMakeProducto(sdrReader);
                    lstclsPromocionProducto.Add(objclsPromocionProducto);
                }
            }

            return lstclsPromocionProducto;
        }
        #endregion
        #region CONSULTAR PROMO DUPLICADA
        /// <summary>
        /// Método que retorna una lista de objetos clsPMP
        /// </summary>
        /// <returns>Lista de objetos clsPMP</returns>
        public List<clsPMP> funSelectDuplicado(int PMP_ID)
        {
            // Rows come back with only PRU_ID and the two date strings filled, so callers can
            // compare periods but cannot read descriptions, quantities or states from them.
            List<clsPMP> lstclsPromocionProducto = new List<clsPMP>();
            SqlParameter[] arrParam = new SqlParameter[7];
            int intCont = -1;

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varSentencia", "SELECT_DUPLICADO");

            intCont += 1;
            // The method parameter PMP_ID hides the property of the same name, so the argument is
            // sent as @intIdPromocion, not this instance's PMP_ID.
            arrParam[intCont] = new SqlParameter("@intIdPromocion", PMP_ID);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdEmpresa", PMP_EMP_ID);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdProductounidad", PRU_ID);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intEstado", PMP_ESTADO);

            intCont += 1;
            // Start and end dates go out as the strings held in the properties, in whatever format
            // the caller set. When they were filled by a mapper they are dd/MM/yyyy text.
            arrParam[intCont] = new SqlParameter("@varFechaInicio", PMP_FECHA_INICIO);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varFechaFin", PMP_FECHA_FIN);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParam))
            {
                while (sdrReader.Read())
                {
                    clsPMP objclsPromocionProducto = funMakeDuplicado(sdrReader);
                    lstclsPromocionProducto.Add(objclsPromocionProducto);
                }
            }

            return lstclsPromocionProducto;
        }
        #endregion
        #region CONSULTAR CLIENTE POR PMP
        /// <summary>
        /// Método que retorna una lista de objetos clsPMP
        /// </summary>
        /// <returns>Lista de objetos clsPMP</returns>
        public List<clsPMP> funSelecClientePMP(int intIdTercero)
        {
            // Lists promotions linked to one third party. The argument intIdTercero is the only
            // filter and goes under the general name @varValor, so no instance property is read.
            List<clsPMP> lstclsPromoCliente = new List<clsPMP>();
            SqlParameter[] arrParam = new SqlParameter[2];
            int intCont = -1;

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varSentencia", "SELECT_CLIENTE_PMP");

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varValor", intIdTercero);
            
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParam))
            {
                while (sdrReader.Read())
                {
                    // funMakeClientePMP also reads PKA_CANTIDAD and TPR_DESCRIPCION, which no
                    // other mapper here uses.
                    clsPMP objclsCliente = funMakeClientePMP(sdrReader);
                    lstclsPromoCliente.Add(objclsCliente);
                }
            }

            return lstclsPromoCliente;
        }
        #endregion
        #region CONSULTAR PROMOCION
        /// <summary>
        /// Método que retorna una lista de objetos clsPMP
        /// </summary>
        /// <returns>Lista de objetos clsPMP</returns>
        public static List<clsPMP> funSelect(int intIdPromocion)
        {
            // Static, so it reads no instance state, and the promotion id comes only from the
            // argument.
            List<clsPMP> lstclsPromocion = new List<clsPMP>();
            SqlParameter[] arrParam = new SqlParameter[2];
            int intCont = -1;

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varSentencia", "SELECT_PROM_PRODUCTO");

            intCont += 1;
            arrParam[intCont] = new SqlParameter("intIdPromocion", intIdPromocion);


            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParam))
            {
                while (sdrReader.Read())
                {
                    // Rows are mapped with funMakeProducto, the same full mapper funSelectFiltro
                    // uses, so the objects carry the same fields, including PMP_ESTADO turned into
                    // ACTIVO or NO ACTIVO.
                    clsPMP objclsPromocion = funMakeProducto(sdrReader);
                    lstclsPromocion.Add(objclsPromocion);
                }
            }

            return lstclsPromocion;
        }
        #endregion

        #region  PMP PRODUCTOS 
        /// <summary>
        /// Takes the product unit id as a long, so SqlParameter infers BigInt from the value, while
        /// the other ids in this class go out as int.
        /// </summary>
        public static List<clsPMP> funSelectProducto(long intIdProductoUnidad)
        {
            List<clsPMP> lstPromPMP = new List<clsPMP>();
            SqlParameter[] arrParam = new SqlParameter[2];

            int intCont = -1;

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varSentencia", "SELECT_PMP_PRODUCTO");

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdProductoUnidad", intIdProductoUnidad);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParam))
            {
                while (sdrReader.Read())
                {
                    // funMakePMP keeps PMP_ESTADO as the raw column text, while funMakeProducto
                    // converts it to ACTIVO or NO ACTIVO. Code that compares states must know
                    // which method produced the object.
                    clsPMP objclsProducto = funMakePMP(sdrReader);
                    lstPromPMP.Add(objclsProducto);
                }
            }
            return lstPromPMP;
        }
        #endregion

        #region LISTA TERCEROS POR UNA EMPRESA DADA YA SEA EN ESTADO 1 (Activo) ó 2 (Inactivo)
        /// <summary>
        /// LISTA TERCEROS POR UNA EMPRESA DADA YA SEA EN ESTADO 1 (Activo) ó 2 (Inactivo)
        /// POR EJEMPLO LOS CLIENTES
        /// </summary>
        /// <returns></returns>
        public static List<clsPMP> funSelectTercero()
        {
            // Static and driven only by @varSentencia, so the result depends on no instance or
            // argument value.
            List<clsPMP> lstTerceros = new List<clsPMP>();
            SqlParameter[] arrParam = new SqlParameter[2];

            int intCont = -1;

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varSentencia", "SELECT_TERCERO");

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParam))
            {
                while (sdrReader.Read())
                {
                    // funMakeTercero reads the TER_RAZONSOCIAL column into TER_NOMBRE, so these
                    // objects carry only an id and a name.
                    clsPMP objclsTercero = funMakeTercero(sdrReader);
                    lstTerceros.Add(objclsTercero);
                }
            }
            return lstTerceros;
        }
        #endregion

        #region PRODUCTO UNIDAD
        /// <summary>
        /// Returns the single value the procedure gives for PRD_ID within company PMP_EMP_ID,
        /// converted to int. A null scalar converts to 0, and a DBNull one makes Convert.ToInt32
        /// throw InvalidCastException.
        /// </summary>
        public int funSelectProdUnidad()
        {
            SqlParameter[] arrParam = new SqlParameter[3];
            int intCont = -1;

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varSentencia", "SELECT_PRU_UNIDAD");

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdProducto", PRD_ID);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdEmpresa", PMP_EMP_ID);

            int intProductoUnidad = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));
            return intProductoUnidad;
        }
        #endregion

        #region VALIDAR PRODUCTO EN PROMOCION
        /// <summary>
        /// Returns the procedure's scalar for the given product unit as a plain int and leaves its
        /// meaning to the caller, while funSelectPromoKardex turns its scalar into a bool.
        /// </summary>
        public int funSelectValidaProductoPromocion(int intIdProductoUnidad)
        {
            SqlParameter[] arrParam = new SqlParameter[2];
            int intCont = -1;

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varSentencia", "SELECT_PRODUCTO_PROMOCION");

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdProductounidad", intIdProductoUnidad);
            int intProductoPromocion = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));
            return intProductoPromocion;
        }
        #endregion

        #region CONSULTAR UN PRODUCTO UNIDAD
        /// <summary>
        /// Both inputs, intFactor and the strCodigoSAP text, come from the arguments, so no
        /// property needs to be set. The scalar is converted with Convert.ToInt32, so a null result
        /// gives 0.
        /// </summary>
        public int funSelectProductoUnidadBySAP(int intFactor, string strCodigoSAP)
        {
            SqlParameter[] arrParam = new SqlParameter[3];
            int intCont = -1;

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varSentencia", "SELECT_PRU_UNIDAD_SAP");

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intFactor", intFactor);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varCodigoSAP", strCodigoSAP);

            int intProductoUnidad = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));
            return intProductoUnidad;
        }
        #endregion


        #region CONSULTAR SI EL LA PROMOCION ES EN KARDEX
        /// <summary>
        /// Looks up promotion PMP_ID within company PMP_EMP_ID and turns the scalar into a bool.
        /// </summary>
        public bool funSelectPromoKardex()
        { 
            SqlParameter[] arrParam = new SqlParameter[3];
            int intCont = -1;

            intCont += 1;
            // This text is sent exactly as written, with spaces, while most other methods use
            // underscored values.
            arrParam[intCont] = new SqlParameter("@varSentencia", "SELECT PROMO KARDEX");

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdPromocion",PMP_ID);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdEmpresa",PMP_EMP_ID);

            // If the scalar comes back null, Convert.ToInt32 yields 0 and the method returns
            // false.
            int intKardexPromo = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));

            // Only a positive count means true: 3 gives true, while 0 or -1 gives false.
            if(intKardexPromo <= 0)
            {
                return false;
            }
            else
            {
                return true;
            }            
        }
        #endregion 

        #region PRODUCTO UNIDAD POR PRODUCTO
        /// <summary>
        /// Sends the same inputs as funSelectProdUnidad, PRD_ID and PMP_EMP_ID under the same
        /// names, but with the spaced text SELECT PRODUCTO UNIDAD, so the procedure receives a
        /// different operation. Keep the two texts apart when editing either.
        /// </summary>
        public int funSelectProdUnid()
        {
            SqlParameter[] arrParam = new SqlParameter[3];
            int intCont = -1;

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varSentencia", "SELECT PRODUCTO UNIDAD");

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdProducto", PRD_ID);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdEmpresa", PMP_EMP_ID);

            int intProdUnid = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));
            return intProdUnid;
        }
        #endregion

        #region LISTADO DE PRODUCTOS POR PROVEEDOR PARA COMBO 
        public List<clsPMP> funSelectProductoProv()
        {
            List<clsPMP> lstDataComboTables = new List<clsPMP>();

            // Added before the query runs, so the list keeps this entry even when no rows come
            // back. An empty result gives a one-element list with PRU_ID -1.
            lstDataComboTables.Add(new clsPMP() { PRU_ID = -1, PMP_DESCRIPCION = "TODOS" });

            SqlParameter[] arrParam = new SqlParameter[4];
            int intContParam = -1;

            intContParam += 1;
            arrParam[intContParam] = new SqlParameter("@varSentencia", "SELECT PROVEEDOR PRODUCTO");

            intContParam += 1;
            arrParam[intContParam] = new SqlParameter("@intIdProveedor", TER_ID);

            intContParam += 1;
            arrParam[intContParam] = new SqlParameter("@intIdEmpresa", PMP_EMP_ID);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParam))
            {
                while (sdrReader.Read())
                {
                    lstDataComboTables.Add(funMakeCombo(sdrReader));
                }
            }

            return lstDataComboTables;
        }


        #endregion
  
        #region CONSULTAR PROMOCION POR MANTENIMIENTO
        /// <summary>
        /// Método que retorna una lista de objetos clsPMP
        /// </summary>
        /// <returns>Lista de objetos clsPMP</returns>
        public List<clsPMP> funSelectPMP(int intIdEmpresa, int intIdPromo)
        {
            // Takes the company and promotion ids as arguments and ignores the properties. Each
            // row becomes an object with only PMP_DESCRIPCION and PMP_ID, through funMakeListaPMP.
            List<clsPMP> lstclsPromocion = new List<clsPMP>();
            SqlParameter[] arrParam = new SqlParameter[3];
            int intCont = -1;
            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varSentencia", "SELECT_PROMOCION");

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdEmpresa", intIdEmpresa);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdPromocion", intIdPromo);
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParam))
            {
                while (sdrReader.Read())
                {
                    clsPMP objclsPromocion = funMakeListaPMP(sdrReader);
                    lstclsPromocion.Add(objclsPromocion);
                }
            }
            return lstclsPromocion;
        }
        #endregion

        #region ACTUALIZAR PROMOCION
        /// <summary>
        /// Copies the editable fields of the instance into the UPDATE call: state, description,
        /// quantity, bonus, the three date strings and both control values, with PMP_ID and
        /// PMP_EMP_ID identifying the row. PRU_ID and TER_ID are not sent.
        /// </summary>
        public int funUpdate()
        {
            int intNroRows = 0;
            SqlParameter[] arrParam = new SqlParameter[15];
            int intCont = -1;

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varSentencia", "UPDATE");

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdEmpresa", PMP_EMP_ID);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intEstado", PMP_ESTADO);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdPromocion", PMP_ID);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varUsuarioModifica", PMP_USUARIO_MODIFICA);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varDescripcion", PMP_DESCRIPCION);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intCantidad", PMP_CANTIDAD);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intBonificacion", PMP_BONIFICACION);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varFechaInicio", PMP_FECHA_INICIO);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varFechaFin", PMP_FECHA_FIN);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varFechaReposicion", PMP_FECHA_REPOSICION);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intDiasControl", PMP_DIAS_CONTROL);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intCantidadControl", PMP_CANTIDAD_CONTROL);

            // Whatever SqlData.NonQuery reports is converted to int and returned unchanged. This
            // method does not check it.
            intNroRows = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));

            return intNroRows;
        }
        #endregion

        #region ACTUALIZAR PROMOCION
        /// <summary>
        /// Overload keyed by product unit instead of promotion. It sends only the unit id and the
        /// given user, reads no property, and leaves to the procedure what state gets written.
        /// </summary>
        public int funUpdateEstado(int intIdProductounidad, string strUsuario)
        {
            int intNroRows = 0;
            SqlParameter[] arrParam = new SqlParameter[3];
            int intCont = -1;

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varSentencia", "UPDATE_ESTADO");

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdProductounidad", intIdProductounidad);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varUsuarioModifica", strUsuario);

            intNroRows = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));

            return intNroRows;
        }
        #endregion

        #region ACTUALIZAR PROMOCION
        /// <summary>
        /// Changes the end date only. It sends PMP_ID, PMP_EMP_ID, PMP_USUARIO_MODIFICA and
        /// PMP_FECHA_FIN, so the caller sets those four properties first.
        /// </summary>
        public int funUpdateFechaFin()
        {
            int intNroRows = 0;
            SqlParameter[] arrParam = new SqlParameter[5];
            int intCont = -1;

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varSentencia", "UPDATE_FECHA_FIN");

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdPromocion", PMP_ID);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varUsuarioModifica", PMP_USUARIO_MODIFICA);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varFechaFin", PMP_FECHA_FIN);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdEmpresa", PMP_EMP_ID);

            intNroRows = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));

            return intNroRows;
        }
        #endregion

        #region ACTUALIZAR PROMOCION
        /// <summary>
        /// Parameterless overload that sends PMP_ESTADO for promotion PMP_ID in company PMP_EMP_ID
        /// with the modifying user. Its text UPDATE ESTADO differs from the other overload's
        /// UPDATE_ESTADO only by the space, so keep each exactly as written.
        /// </summary>
        public int funUpdateEstado()
        {
            int intNroRows = 0;
            SqlParameter[] arrParam = new SqlParameter[14];
            int intCont = -1;

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varSentencia", "UPDATE ESTADO");

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdEmpresa", PMP_EMP_ID);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intEstado", PMP_ESTADO);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdPromocion", PMP_ID);


            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varUsuarioModifica", PMP_USUARIO_MODIFICA);


            intNroRows = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));

            return intNroRows;
        }
        #endregion

        #region INSERTAR PROMOCIÓN
        public int funInsert()
        {
            int intIdPromocion = 0;
            SqlParameter[] arrParam = new SqlParameter[18];
            int intCont = -1;

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varSentencia", "INSERT");

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdEmpresa", PMP_EMP_ID);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intEstado", PMP_ESTADO);


            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varUsuarioCrea", PMP_USUARIO_CREA);


            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdProductounidad", PRU_ID);

            
            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varDescripcion", PMP_DESCRIPCION);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intCantidad", PMP_CANTIDAD);


            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intBonificacion", PMP_BONIFICACION);


            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varFechaInicio", PMP_FECHA_INICIO);


            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varFechaFin", PMP_FECHA_FIN);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varFechaReposicion", PMP_FECHA_REPOSICION);


            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intDiasControl", PMP_DIAS_CONTROL);


            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intCantidadControl", PMP_CANTIDAD_CONTROL);

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@intIdProveedor", TER_ID);

            // Runs through Scalar rather than NonQuery, so the single value the procedure yields
            // comes back to the caller as the new promotion id. A null scalar becomes 0.
            intIdPromocion = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, arrParam));

            return intIdPromocion;
        }
        #endregion

        #region CONSULTAR PROMOCION PROXIMAS A CADUCAR
        /// <summary>
        /// Método que retorna una lista de objetos clsPMP
        /// </summary>
        /// <returns>Lista de objetos clsPMP</returns>
        public List<clsPMP> funSelectPMPCaducado()
        {
            // Sends only @varSentencia, so which promotions come back depends on the procedure
            // alone and not on any property.
            List<clsPMP> lstclsCaducadoPromocion = new List<clsPMP>();
            SqlParameter[] arrParam = new SqlParameter[3];
            int intCont = -1;

            intCont += 1;
            arrParam[intCont] = new SqlParameter("@varSentencia", "SELECT_PMP_X_CADUCAR");
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParam))
            {
                while (sdrReader.Read())
                {
                    // funMakeCaducado tolerates NULL quantity and bonus by using 0, so those
                    // columns never abort this list.
                    clsPMP objclsCaducadoPromocion = funMakeCaducado(sdrReader);
                    lstclsCaducadoPromocion.Add(objclsCaducadoPromocion);
                }
            }
            return lstclsCaducadoPromocion;
        }
        #endregion

        #region DataReader a Objeto

        /// <summary>
        /// Método que transforma SqlDataReader en objetos clsPMP
        /// </summary>
        /// <param name="sdrReader">Variable tipo SqlDataReader</param>
        /// <returns>Objeto clsPMP</returns>
        private static clsPMP funMake(SqlDataReader sdrReader)
        {
            // Smallest mapper: description, both ids and both dates. In the format string, / is
            // replaced by the current culture's date separator, so the text can differ between
            // machines with different regional settings.
            clsPMP objclsPromocion = new clsPMP()
            {
                PMP_DESCRIPCION = sdrReader["PMP_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PMP_DESCRIPCION"]) : "",
                PMP_ID = Convert.ToInt32(sdrReader["PMP_ID"]),
                PRU_ID = Convert.ToInt32(sdrReader["PRU_ID"]),
                PMP_FECHA_INICIO = Convert.ToDateTime(sdrReader["PMP_FECHA_INICIO"]).ToString("dd/MM/yyyy"),
                PMP_FECHA_FIN = Convert.ToDateTime(sdrReader["PMP_FECHA_FIN"]).ToString("dd/MM/yyyy")
            };
            return objclsPromocion;
        }
        #endregion

        #region DataReader a Objeto

        /// <summary>
        /// Método que transforma SqlDataReader en objetos clsPMP
        /// </summary>
        /// <param name="sdrReader">Variable tipo SqlDataReader</param>
        /// <returns>Objeto clsPMP</returns>
        private static clsPMP funMakeClientePMP(SqlDataReader sdrReader)
        {
            // Only the two text columns are checked for DBNull. The five numeric columns go
            // straight through Convert.ToInt32, which throws InvalidCastException on DBNull.
            clsPMP objclsCliente = new clsPMP()
            {
                PMP_DESCRIPCION = sdrReader["PMP_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PMP_DESCRIPCION"]) : "",
                PMP_CANTIDAD = Convert.ToInt32(sdrReader["PMP_CANTIDAD"]),
                PMP_BONIFICACION = Convert.ToInt32(sdrReader["PMP_BONIFICACION"]),
                PKA_CANTIDAD = Convert.ToInt32(sdrReader["PKA_CANTIDAD"]),
                TER_ID = Convert.ToInt32(sdrReader["TER_ID"]),
                PMP_ID = Convert.ToInt32(sdrReader["PMP_ID"]),
                PRU_ID = Convert.ToInt32(sdrReader["PRU_ID"]),
                TPR_DESCRIPCION = sdrReader["TPR_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["TPR_DESCRIPCION"]) : ""
            };
            return objclsCliente;
        }
        #endregion

        #region DataReader a Objeto

        /// <summary>
        /// Método que transforma SqlDataReader en objetos clsPMP
        /// </summary>
        /// <param name="sdrReader">Variable tipo SqlDataReader</param>
        /// <returns>Objeto clsPMP</returns>
        private static clsPMP funMakeDuplicado(SqlDataReader sdrReader)
        {
            // Maps only PRU_ID and the two dates. A NULL date column throws, because
            // Convert.ToDateTime does not accept DBNull.
            clsPMP objclsPromocion = new clsPMP()
            {
                PRU_ID = Convert.ToInt32(sdrReader["PRU_ID"]),
                PMP_FECHA_INICIO = Convert.ToDateTime(sdrReader["PMP_FECHA_INICIO"]).ToString("dd/MM/yyyy"),
                PMP_FECHA_FIN = Convert.ToDateTime(sdrReader["PMP_FECHA_FIN"]).ToString("dd/MM/yyyy")
            };
            return objclsPromocion;
        }
        #endregion

        #region DataReader a Objeto

        /// <summary>
        /// Método que transforma SqlDataReader en objetos clsPMP
        /// </summary>
        /// <param name="sdrReader">Variable tipo SqlDataReader</param>
        /// <returns>Objeto clsPMP</returns>
        private static clsPMP funMakeProducto(SqlDataReader sdrReader)
        {
            // TPR_DESCRIPCION is filled from the PMP_DESCRIPCION column, so both properties hold
            // the same text. TER_ID comes from the PMP_TER_ID column, and the audit dates are kept
            // as DateTime, not formatted text.
            clsPMP objclsPromocion = new clsPMP()
            {
                TPR_DESCRIPCION = sdrReader["PMP_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PMP_DESCRIPCION"]) : "",
                PRD_ID = Convert.ToInt32(sdrReader["PRD_ID"]),
                PMP_ID = Convert.ToInt32(sdrReader["PMP_ID"]),
                PRU_ID = Convert.ToInt32(sdrReader["PRU_ID"]),
                PMP_EMP_ID = Convert.ToInt32(sdrReader["PMP_EMP_ID"]),
                PMP_DESCRIPCION = sdrReader["PMP_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PMP_DESCRIPCION"]) : "",
                PMP_CANTIDAD = Convert.ToInt32(sdrReader["PMP_CANTIDAD"]),
                PMP_BONIFICACION = Convert.ToInt32(sdrReader["PMP_BONIFICACION"]),
                PMP_FECHA_INICIO = Convert.ToDateTime(sdrReader["PMP_FECHA_INICIO"]).ToString("dd/MM/yyyy"),
                PMP_FECHA_FIN = Convert.ToDateTime(sdrReader["PMP_FECHA_FIN"]).ToString("dd/MM/yyyy"),
                PMP_FECHA_REPOSICION = Convert.ToDateTime(sdrReader["PMP_FECHA_REPOSICION"]).ToString("dd/MM/yyyy"),
                PMP_DIAS_CONTROL = Convert.ToInt32(sdrReader["PMP_DIAS_CONTROL"]),
                PMP_CANTIDAD_CONTROL = Convert.ToInt32(sdrReader["PMP_CANTIDAD_CONTROL"]),

                PMP_FECHA_CREA = Convert.ToDateTime(sdrReader["PMP_FECHA_CREA"]),
                PMP_FECHA_MODIFICA = Convert.ToDateTime(sdrReader["PMP_FECHA_MODIFICA"]),

                PMP_USUARIO_CREA = sdrReader["PMP_USUARIO_CREA"] != DBNull.Value ? Convert.ToString(sdrReader["PMP_USUARIO_CREA"]) : "",
                PMP_USUARIO_MODIFICA = sdrReader["PMP_USUARIO_MODIFICA"] != DBNull.Value ? Convert.ToString(sdrReader["PMP_USUARIO_MODIFICA"]) : "",
                TER_NOMBRE = sdrReader["TER_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["TER_NOMBRE"]) : "",
                TER_ID = Convert.ToInt32(sdrReader["PMP_TER_ID"]),
                PRD_NOMBRE = sdrReader["PRD_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_NOMBRE"]) : "",
                PMP_ESTADO = sdrReader["PMP_ESTADO"].ToString() == "1" ? "ACTIVO" : "NO ACTIVO"
            };

            // PMP_ESTADO compares the column's text with "1": a value of 1 becomes ACTIVO, while
            // 2, 0 or a NULL (empty text) become NO ACTIVO. The object then carries display text
            // rather than the stored code, so set the code again before using it as input to an
            // update or insert.
            return objclsPromocion;
        }
        #endregion

        #region DataReader a Objeto

        /// <summary>
        /// Método que transforma SqlDataReader en objetos clsPMP
        /// </summary>
        /// <param name="sdrReader">Variable tipo SqlDataReader</param>
        /// <returns>Objeto clsPMP</returns>
        private static clsPMP funMakePMP(SqlDataReader sdrReader)
        {
            // Keeps PMP_ESTADO as the raw column text and reads no supplier, product name or audit
            // columns.
            clsPMP objclsPromocion = new clsPMP()
            {
                PMP_ID = Convert.ToInt32(sdrReader["PMP_ID"]),
                PRU_ID = Convert.ToInt32(sdrReader["PRU_ID"]),
                PMP_DESCRIPCION = sdrReader["PMP_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PMP_DESCRIPCION"]) : "",
                PMP_CANTIDAD = Convert.ToInt32(sdrReader["PMP_CANTIDAD"]),
                PMP_BONIFICACION = Convert.ToInt32(sdrReader["PMP_BONIFICACION"]),
                PMP_FECHA_INICIO = Convert.ToDateTime(sdrReader["PMP_FECHA_INICIO"]).ToString("dd/MM/yyyy"),
                PMP_FECHA_FIN = Convert.ToDateTime(sdrReader["PMP_FECHA_FIN"]).ToString("dd/MM/yyyy"),
                PMP_DIAS_CONTROL = Convert.ToInt32(sdrReader["PMP_DIAS_CONTROL"]),
                PMP_CANTIDAD_CONTROL = Convert.ToInt32(sdrReader["PMP_CANTIDAD_CONTROL"]),
                PMP_ESTADO = sdrReader["PMP_ESTADO"].ToString()                
            };

            return objclsPromocion;
        }
        #endregion

        #region DataReader a Objeto

        /// <summary>
        /// Método que transforma SqlDataReader en objetos clsPMP
        /// </summary>
        /// <param name="sdrReader">Variable tipo SqlDataReader</param>
        /// <returns>Objeto clsPMP</returns>
        private static clsPMP funMakeCombo(SqlDataReader sdrReader)
        {
            // A NULL description becomes an empty string, while a NULL PRU_ID makes
            // Convert.ToInt32 throw.
            clsPMP objclsProducto = new clsPMP()
            {
                PMP_DESCRIPCION = sdrReader["PMP_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PMP_DESCRIPCION"]) : "",
                PRU_ID = Convert.ToInt32(sdrReader["PRU_ID"])
            };

            return objclsProducto;
        }
        #endregion

        #region MAKE PMP (MANTENIMIENTO)
        private static clsPMP funMakeListaPMP(SqlDataReader sdrReader)
        {
            // Reads only the description and id. A NULL PMP_ID throws InvalidCastException through
            // Convert.ToInt32.
            clsPMP objclsPromocion = new clsPMP()
            {
                PMP_DESCRIPCION = sdrReader["PMP_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PMP_DESCRIPCION"]) : "",
                PMP_ID = Convert.ToInt32(sdrReader["PMP_ID"]),
            };
            return objclsPromocion;
        }
        #endregion

        #region MAKE TERCERO
        private static clsPMP funMakeTercero(SqlDataReader sdrReader)
        {
            // TER_NOMBRE takes the TER_RAZONSOCIAL column, and a NULL there becomes an empty
            // string. TER_ID has no such guard.
            clsPMP objclsProveedor = new clsPMP()
            {
                TER_ID = Convert.ToInt32(sdrReader["TER_ID"]),
                TER_NOMBRE = sdrReader["TER_RAZONSOCIAL"] != DBNull.Value ? Convert.ToString(sdrReader["TER_RAZONSOCIAL"]) : ""
            };
            return objclsProveedor;
        }
        #endregion MAKE TERCERO

        #region MAKE CADUCADO
        private static clsPMP funMakeCaducado(SqlDataReader sdrReader)
        {
            // The only mapper that guards numeric columns: a row with NULL quantity and bonus 2
            // maps to PMP_CANTIDAD 0 and PMP_BONIFICACION 2. PMP_ID and both dates still throw on
            // NULL, and the names fall back to an empty string.
            clsPMP objclsCaducado = new clsPMP()
            {
                PMP_ID = Convert.ToInt32(sdrReader["PMP_ID"]),
                PMP_BONIFICACION = sdrReader["PMP_BONIFICACION"] != DBNull.Value ? Convert.ToInt32(sdrReader["PMP_BONIFICACION"]) : 0,
                PMP_CANTIDAD = sdrReader["PMP_CANTIDAD"] != DBNull.Value ? Convert.ToInt32(sdrReader["PMP_CANTIDAD"]) : 0,
                PMP_FECHA_INICIO = Convert.ToDateTime(sdrReader["PMP_FECHA_INICIO"]).ToString("dd/MM/yyyy"),
                PMP_FECHA_FIN = Convert.ToDateTime(sdrReader["PMP_FECHA_FIN"]).ToString("dd/MM/yyyy"),
                TER_NOMBRE = sdrReader["TER_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["TER_NOMBRE"]) : "",
                PRD_NOMBRE = sdrReader["PRD_NOMBRE"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_NOMBRE"]) : ""
            };
            return objclsCaducado;
        }
        #endregion MAKE CADUCADO

    }
}
