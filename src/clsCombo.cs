/*
 * Wraps one stored procedure in the point-of-sale database. Each method fills a SqlParameter
 * array, led by a @varSentencia keyword that picks the operation, with values from the object's
 * properties or its arguments. It then calls SqlData's Scalar, NonQuery or Reader helper with
 * Constantes.BDD_PUNTO_VENTA. Instance methods therefore rely on the caller setting properties
 * such as EMP_ID, PRD_ID, PRU_ID or DET_INV_LOTE first. Select methods pass each row to a private
 * static mapper, and each mapper fills a different subset of properties.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Datos;

namespace ConvenioLogica
{
    /// <summary>
    /// Each instance serves both as the parameter bag for one call and as the holder of one
    /// returned row. Several properties take their value from different columns depending on which
    /// mapper built the object, so the same property can mean different things after different
    /// selects.
    /// </summary>
    public class clsCombo
    {
        #region Propiedades
        private const string strSP = "prc_ptv_mantenimiento_combo";
        public int PRD_ID { get; set; }
        public int PDC_ID { get; set; }
        public int PRU_ID { get; set; }
        public int EMP_ID { get; set; }
        public int MAR_ID { get; set; }
        public int BOD_ID { get; set; }
        public int CAT_ID { get; set; }
        public Nullable<int> TPR_ID { get; set; }
        public decimal PPC_PVP { get; set; }

        public string PRD_CODIGO { get; set; }
        public string MAR_DESCRIPCION { get; set; }
        public string PRD_DESCRIPCION { get; set; }
        public string PVP_DESC { get; set; }
        public Nullable<int> COMBO_CANT { get; set; }
        /// <summary>
        /// Nullable, but the mappers that set it substitute DateTime.Today for DBNull. Its value
        /// comes from the DEI_FECHA_ELABORACION column.
        /// </summary>
        public Nullable<DateTime> PRD_FECHA_ELABORACION { get; set; }
        public DateTime PRD_FECHA_VENCIMIENTO { get; set; }
        public string PRD_ESTADO_DESC { get; set; }
        public string PRD_CODIGO_BARRAS { get; set; }
        public int PRD_IVA { get; set; }
        public int PRD_ICE { get; set; }
        public int PRD_LOTES { get; set; }
        public int PRD_CONSEP { get; set; }
        public string PRD_TIPO_DEDUCIBLE { get; set; }
        public string PRD_TIPO_PERCHA { get; set; }
        public string PRD_TIPO_BANDEJA { get; set; }

        public Nullable<int> PRD_ESTADO { get; set; }
        public string DET_INV_LOTE { get; set; }
        public string PRD_USUARIO_CREA { get; set; }
        public DateTime PRD_FECHA_CREA { get; set; }
        public string PRD_USUARIO_MODIFICA { get; set; }
        public DateTime PRD_FECHA_MODIFICA { get; set; }
        public int PPC_ID { get; set; }
        public int DEI_ID { get; set; }

        #endregion

        #region Metodos

        public int funInsert(int intIdEmpresaPadre)
        {
            int intRetorno = 0;
            SqlParameter[] objParam = new SqlParameter[24];
            // intIndex starts at -1 and each line increments it before assigning, so the first
            // parameter lands in slot 0. Adding one more parameter than the array holds throws
            // IndexOutOfRangeException, so the array size must grow with the list.
            int intIndex = -1;

            intIndex += 1; objParam[intIndex] = new SqlParameter("@varSentencia", "INSERT");
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intEmpID", EMP_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intCatID", CAT_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intMarID", MAR_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varDescripcion", PRD_DESCRIPCION);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varCodigoBarras", PRD_CODIGO_BARRAS);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intIVA", PRD_IVA);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intICE", PRD_ICE);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intLotes", PRD_LOTES);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intConsep", PRD_CONSEP);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varTipoPercha", PRD_TIPO_PERCHA);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varTipoBandeja", PRD_TIPO_BANDEJA);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intEstado", PRD_ESTADO);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varDeducible", PRD_TIPO_DEDUCIBLE);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intActual", COMBO_CANT);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@decPVP", PPC_PVP);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intBodegaId", BOD_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@datFechaElaboracion", PRD_FECHA_ELABORACION);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@datFechaCaducidad", PRD_FECHA_VENCIMIENTO);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varLote", DET_INV_LOTE);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varUsuarioCrea", PRD_USUARIO_CREA);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intEmpIDPadre", intIdEmpresaPadre);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@decCosto", PVP_DESC);
            // The converted scalar is the method's only result; no rows are read.
            intRetorno = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, objParam));
            return intRetorno;
        }

        public int funUpdate(int intIdEmpresaPadre)
        {
            int intRetorno = 0;
            SqlParameter[] objParam = new SqlParameter[24];
            int intIndex = -1;

            intIndex += 1; objParam[intIndex] = new SqlParameter("@varSentencia", "UPDATE");
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intEmpID", EMP_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intCatID", CAT_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intMarID", MAR_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varDescripcion", PRD_DESCRIPCION);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varCodigoBarras", PRD_CODIGO_BARRAS);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intIVA", PRD_IVA);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intICE", PRD_ICE);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intConsep", PRD_CONSEP);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varTipoPercha", PRD_TIPO_PERCHA);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varTipoBandeja", PRD_TIPO_BANDEJA);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intEstado", PRD_ESTADO);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varDeducible", PRD_TIPO_DEDUCIBLE);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@datFechaElaboracion", PRD_FECHA_ELABORACION);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@datFechaCaducidad", PRD_FECHA_VENCIMIENTO);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varUsuarioCrea", PRD_USUARIO_CREA);
            // PRD_ID is the only product key in this call, so it must be set before calling.
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intProductoId", PRD_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@decPVP", PPC_PVP);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intBodegaId", BOD_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varLote", DET_INV_LOTE);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intEmpIDPadre", intIdEmpresaPadre);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@decCosto", PVP_DESC);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intActual", COMBO_CANT);
            intRetorno = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, objParam));
            return intRetorno;
        }

        /// <summary>
        /// Sends UPDATE_CANTIDAD_COMBO with only company, user, PRD_ID and COMBO_CANT. Unlike the
        /// other writes it goes through SqlData.NonQuery, whose result is converted to int.
        /// </summary>
        public int funUpdateCantidadCombo()
        {
            int intRetorno = 0;
            SqlParameter[] objParam = new SqlParameter[22];
            int intIndex = -1;

            intIndex += 1; objParam[intIndex] = new SqlParameter("@varSentencia", "UPDATE_CANTIDAD_COMBO");
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intEmpID", EMP_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varUsuarioCrea", PRD_USUARIO_CREA);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intProductoId", PRD_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intActual", COMBO_CANT);
            intRetorno = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, objParam));
            return intRetorno;
        }

        public int funInsertProductoEnCombo(int intIdEmpresaPadre)
        {
            int intRetorno = 0;
            SqlParameter[] objParam = new SqlParameter[10];
            int intIndex = -1;

            intIndex += 1; objParam[intIndex] = new SqlParameter("@varSentencia", "INSERT_PRODUCTO");
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intEmpID", EMP_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intProductoUnidadId", PRU_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intActual", COMBO_CANT);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varLote", DET_INV_LOTE);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intProductoId", PRD_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varUsuarioCrea", PRD_USUARIO_CREA);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intIdPrecioLote", PPC_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intIdDetalleInventario", DEI_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intEmpIDPadre", intIdEmpresaPadre);

            intRetorno = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, objParam));
            return intRetorno;
        }

        /// <summary>
        /// Sends DEVOLVER_PRODUCTO with PRU_ID, PRD_ID, COMBO_CANT and DEI_ID. Unlike
        /// funInsertProductoEnCombo, it sends no lot, no PPC_ID and no parent company.
        /// </summary>
        public int funDevolverProducto()
        {
            int intRetorno = 0;
            SqlParameter[] objParam = new SqlParameter[7];
            int intIndex = -1;

            intIndex += 1; objParam[intIndex] = new SqlParameter("@varSentencia", "DEVOLVER_PRODUCTO");
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intEmpID", EMP_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intProductoUnidadId", PRU_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intActual", COMBO_CANT);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intProductoId", PRD_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varUsuarioCrea", PRD_USUARIO_CREA);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intIdDetalleInventario", DEI_ID);

            intRetorno = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, objParam));
            return intRetorno;
        }

        /// <summary>
        /// Sends REFILL_PRODUCTO with PRU_ID, COMBO_CANT, lot, PRD_ID and user, but no DEI_ID or
        /// PPC_ID, so DET_INV_LOTE is the only lot identifier in the call.
        /// </summary>
        public int funRefilCombo()
        {
            int intRetorno = 0;
            SqlParameter[] objParam = new SqlParameter[20];
            int intIndex = -1;

            intIndex += 1; objParam[intIndex] = new SqlParameter("@varSentencia", "REFILL_PRODUCTO");
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intEmpID", EMP_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intProductoUnidadId", PRU_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intActual", COMBO_CANT);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varLote", DET_INV_LOTE);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intProductoId", PRD_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varUsuarioCrea", PRD_USUARIO_CREA);
            intRetorno = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, objParam));
            return intRetorno;
        }

        /// <summary>
        /// Sends SELECT_KARDEX for PRD_ID and EMP_ID and returns true only when the scalar is
        /// exactly 1. For example, 1 gives true, while 0 or 2 both give false.
        /// </summary>
        public bool funVericarKardex()
        {
            int intRetorno = 0;

            SqlParameter[] objParam = new SqlParameter[20];
            int intIndex = -1;

            intIndex += 1; objParam[intIndex] = new SqlParameter("@varSentencia", "SELECT_KARDEX");
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intProductoId", PRD_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intEmpID", EMP_ID);

            intRetorno = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, objParam));

            // This is an equality test, not the positive test used by funVericarExistencia, so any
            // count above one also yields false.
            if (intRetorno != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends SELECT_EXISTENCIA for PRD_ID and EMP_ID and returns true for any positive scalar.
        /// For example, 3 gives true, and 0 or -1 give false.
        /// </summary>
        public bool funVericarExistencia()
        {
            int intRetorno = 0;

            SqlParameter[] objParam = new SqlParameter[20];
            int intIndex = -1;

            intIndex += 1; objParam[intIndex] = new SqlParameter("@varSentencia", "SELECT_EXISTENCIA");
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intProductoId", PRD_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intEmpID", EMP_ID);

            intRetorno = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, objParam));

            if (intRetorno <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends VALIDAR_CODIGO with the barcode, EMP_ID and PRD_ID, and returns true for a
        /// positive scalar and false for zero or below.
        /// </summary>
        public bool funValidarCodigoBarras()
        {
            int intRetorno = 0;

            SqlParameter[] objParam = new SqlParameter[20];
            int intIndex = -1;

            intIndex += 1; objParam[intIndex] = new SqlParameter("@varSentencia", "VALIDAR_CODIGO");
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varCodigoBarras", PRD_CODIGO_BARRAS);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intEmpID", EMP_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intProductoId", PRD_ID);

            intRetorno = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, objParam));

            if (intRetorno <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike the boolean checks, this returns the raw SELECT_EXISTENCIA_PRODUCTO scalar, keyed
        /// by PRU_ID, EMP_ID and lot, and leaves its meaning to the caller.
        /// </summary>
        public int funVericarExistenciaProducto()
        {
            int intRetorno = 0;

            SqlParameter[] objParam = new SqlParameter[20];
            int intIndex = -1;

            intIndex += 1; objParam[intIndex] = new SqlParameter("@varSentencia", "SELECT_EXISTENCIA_PRODUCTO");
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intProductoUnidadId", PRU_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intEmpID", EMP_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varLote", DET_INV_LOTE);

            intRetorno = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, objParam));
            return intRetorno;
        }

        public int funUpdateDetalleInvCombo()
        {
            int intRetorno = 0;
            SqlParameter[] objParam = new SqlParameter[7];
            int intIndex = -1;

            intIndex += 1; objParam[intIndex] = new SqlParameter("@varSentencia", "UPDATE_DETALLE");
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intEmpID", EMP_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intActual", COMBO_CANT);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@intProductoUnidadId", PRU_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@DEI_ID", DEI_ID);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varUsuarioCrea", PRD_USUARIO_CREA);
            intIndex += 1; objParam[intIndex] = new SqlParameter("@varUsuarioMod", PRD_USUARIO_MODIFICA);

            intRetorno = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, objParam));
            return intRetorno;
        }

        /// <summary>
        /// Sends SELECT filtered by company, status, both dates and TPR_ID, and maps every row with
        /// funMakeResumido. The using block disposes the reader after the last row, and an empty
        /// result gives an empty list, not null.
        /// </summary>
        public List<clsCombo> funSelect()
        {
            List<clsCombo> lstRetorno = new List<clsCombo>();
            SqlParameter[] objParam = new SqlParameter[6];
            int intIndex = -1;

            intIndex++; objParam[intIndex] = new SqlParameter("@varSentencia", "SELECT");
            intIndex++; objParam[intIndex] = new SqlParameter("@intEmpID", EMP_ID);
            intIndex++; objParam[intIndex] = new SqlParameter("@intEstado", PRD_ESTADO);
            intIndex++; objParam[intIndex] = new SqlParameter("@datFechaElaboracion", PRD_FECHA_ELABORACION);
            intIndex++; objParam[intIndex] = new SqlParameter("@datFechaCaducidad", PRD_FECHA_VENCIMIENTO);
            intIndex++; objParam[intIndex] = new SqlParameter("@intTprID", TPR_ID);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, objParam))
                while (sdrReader.Read())
                    lstRetorno.Add(funMakeResumido(sdrReader));
            return lstRetorno;
        }

        /// <summary>
        /// Static, so it uses only its arguments. Sends SELECT_DETALLE_COMBO for the product and
        /// unit product, and maps each row with funMakeDetalle into PRU_ID, DEI_ID, lot, expiry,
        /// quantity and PPC_ID.
        /// </summary>
        public static List<clsCombo> funSelectDetalle(int _PRD_ID, int _PRU_ID)
        {
            List<clsCombo> lstRetorno = new List<clsCombo>();
            SqlParameter[] objParam = new SqlParameter[3];
            int intIndex = -1;

            intIndex++; objParam[intIndex] = new SqlParameter("@varSentencia", "SELECT_DETALLE_COMBO");
            intIndex++; objParam[intIndex] = new SqlParameter("@intProductoId", _PRD_ID);
            intIndex++; objParam[intIndex] = new SqlParameter("@intProductoUnidadId", _PRU_ID);


            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, objParam))
                while (sdrReader.Read())
                    lstRetorno.Add(funMakeDetalle(sdrReader));
            return lstRetorno;
        }

        /// <summary>
        /// Same as the two-argument funSelectDetalle but sends SELECT_DETALLE_COMBO_SALDO. Rows go
        /// through the same funMakeDetalle, so this result set must carry the PRU_ID, DEI_ID and
        /// PPC_ID columns it reads unconditionally.
        /// </summary>
        public static List<clsCombo> funSelectDetalleSaldos(int _PRD_ID, int _PRU_ID)
        {
            List<clsCombo> lstRetorno = new List<clsCombo>();
            SqlParameter[] objParam = new SqlParameter[3];
            int intIndex = -1;

            intIndex++; objParam[intIndex] = new SqlParameter("@varSentencia", "SELECT_DETALLE_COMBO_SALDO");
            intIndex++; objParam[intIndex] = new SqlParameter("@intProductoId", _PRD_ID);
            intIndex++; objParam[intIndex] = new SqlParameter("@intProductoUnidadId", _PRU_ID);


            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, objParam))
                while (sdrReader.Read())
                    lstRetorno.Add(funMakeDetalle(sdrReader));
            return lstRetorno;
        }

        public static List<clsCombo> funSelectDetalle(int _PRD_ID, int _PRU_ID, int _PPC_ID)
        {
            List<clsCombo> lstRetorno = new List<clsCombo>();

            SqlParameter[] objParam = new SqlParameter[4];
            int intIndex = -1;

            intIndex++; objParam[intIndex] = new SqlParameter("@varSentencia", "SELECT_DETALLE_COMBO");
            intIndex++; objParam[intIndex] = new SqlParameter("@intProductoId", _PRD_ID);
            intIndex++; objParam[intIndex] = new SqlParameter("@intProductoUnidadId", _PRU_ID);
            intIndex++; objParam[intIndex] = new SqlParameter("@intIdPrecioLote", _PPC_ID);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, objParam))
                while (sdrReader.Read())
                    lstRetorno.Add(funMakeDetalle(sdrReader));
            return lstRetorno;
        }

        public List<clsCombo> funSelectProducto(int _PDC_ID)
        {
            List<clsCombo> lstRetorno = new List<clsCombo>();
            SqlParameter[] objParam = new SqlParameter[3];

            int intIndex = -1;

            intIndex++; objParam[intIndex] = new SqlParameter("@varSentencia", "SELECT_PRODUCTOS");
            intIndex++; objParam[intIndex] = new SqlParameter("@intProductoId", _PDC_ID);


            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, objParam))
                while (sdrReader.Read())
                    lstRetorno.Add(funMakeProducto(sdrReader));
            return lstRetorno;
        }

        public List<clsCombo> funSelectPrdCombo(int intIdProductoUnidad, int intIdEmpresa, int intIdEmpresaPadre)
        {
            List<clsCombo> lstRetorno = new List<clsCombo>();

            SqlParameter[] objParam = new SqlParameter[4];
            int intIndex = -1;

            intIndex++; objParam[intIndex] = new SqlParameter("@varSentencia", "SELECT_PRD_COMBO");
            intIndex++; objParam[intIndex] = new SqlParameter("@intEmpID", intIdEmpresa);
            intIndex++; objParam[intIndex] = new SqlParameter("@intEmpIDPadre", intIdEmpresaPadre);
            intIndex++; objParam[intIndex] = new SqlParameter("@intProductoId", intIdProductoUnidad);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, objParam))
                while (sdrReader.Read())
                    lstRetorno.Add(funMakePrdCombo(sdrReader));
            return lstRetorno;



        }

        /// <summary>
        /// Single-argument overload that sends SELECT_PRODUCTOS_COMBO for intProductoId.
        /// funMakeProductosCombo keeps only the description and PRU_ID of each row.
        /// </summary>
        public List<clsCombo> funSelectPrdCombo(int intProductoId)
        {
            List<clsCombo> lstRetorno = new List<clsCombo>();

            SqlParameter[] objParam = new SqlParameter[4];
            int intIndex = -1;

            intIndex++; objParam[intIndex] = new SqlParameter("@varSentencia", "SELECT_PRODUCTOS_COMBO");
            intIndex++;
            objParam[intIndex] = new SqlParameter("@intProductoId", intProductoId);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, objParam))
                while (sdrReader.Read())
                    lstRetorno.Add(funMakeProductosCombo(sdrReader));
            return lstRetorno;
        }

        /// <summary>
        /// Sends SELECT_LOTES for EMP_ID, BOD_ID and PRU_ID. Each row becomes an object with only
        /// expiry, lot code and the DEI_CANTIDAD_SALDO quantity set.
        /// </summary>
        public List<clsCombo> funSelectLotes()
        {
            List<clsCombo> lstRetorno = new List<clsCombo>();

            SqlParameter[] objParam = new SqlParameter[4];
            int intIndex = -1;

            intIndex++; objParam[intIndex] = new SqlParameter("@varSentencia", "SELECT_LOTES");
            intIndex++; objParam[intIndex] = new SqlParameter("@intEmpID", EMP_ID);
            intIndex++; objParam[intIndex] = new SqlParameter("@intBodegaId", BOD_ID);
            intIndex++; objParam[intIndex] = new SqlParameter("@intProductoUnidadId", PRU_ID);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, objParam))
                while (sdrReader.Read())
                    lstRetorno.Add(funMakeLote(sdrReader));
            return lstRetorno;
        }

        /// <summary>
        /// Sends SELECT_LOTES_DEVOLUCION for EMP_ID, PRD_ID, PRU_ID and PPC_ID. Its mapper reads
        /// lot and quantity from KAR_ columns rather than the DEI_ columns used by funSelectLotes.
        /// </summary>
        public List<clsCombo> funSelectLotesDevolucion()
        {
            List<clsCombo> lstRetorno = new List<clsCombo>();

            SqlParameter[] objParam = new SqlParameter[5];
            int intIndex = -1;

            intIndex++; objParam[intIndex] = new SqlParameter("@varSentencia", "SELECT_LOTES_DEVOLUCION");
            intIndex++; objParam[intIndex] = new SqlParameter("@intEmpID", EMP_ID);
            intIndex++; objParam[intIndex] = new SqlParameter("@intProductoId", PRD_ID);
            intIndex++; objParam[intIndex] = new SqlParameter("@intProductoUnidadId", PRU_ID);
            intIndex++; objParam[intIndex] = new SqlParameter("@PPC_ID", PPC_ID);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, objParam))
                while (sdrReader.Read())
                    lstRetorno.Add(funMakeLoteDevolucion(sdrReader));
            return lstRetorno;
        }

        /// <summary>
        /// Maps at most the first SELECT_BY_ID row for EMP_ID and PRD_ID through funMake. When no
        /// row comes back it returns a fresh clsCombo holding default values (zeros and nulls), so
        /// a miss cannot be detected by testing for null.
        /// </summary>
        public clsCombo funSelectById()
        {
            clsCombo objRetorno = new clsCombo();
            SqlParameter[] objParam = new SqlParameter[3];
            int intIndex = -1;

            intIndex++; objParam[intIndex] = new SqlParameter("@varSentencia", "SELECT_BY_ID");
            intIndex++; objParam[intIndex] = new SqlParameter("@intEmpID", EMP_ID);
            intIndex++; objParam[intIndex] = new SqlParameter("@intProductoId", PRD_ID);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, objParam))
                if (sdrReader.Read())
                    objRetorno = funMake(sdrReader);

            return objRetorno;
        }

        /// <summary>
        /// Returns the SELECT_BODEGA scalar for EMP_ID, PRU_ID and lot, converted to int.
        /// </summary>
        public int funSearchBodega()
        {
            int intRetorno = 0;
            SqlParameter[] objParam = new SqlParameter[4];
            int intIndex = -1;

            intIndex++; objParam[intIndex] = new SqlParameter("@varSentencia", "SELECT_BODEGA");
            intIndex++; objParam[intIndex] = new SqlParameter("@intEmpID", EMP_ID);
            intIndex++; objParam[intIndex] = new SqlParameter("@intProductoUnidadId", PRU_ID);
            intIndex++; objParam[intIndex] = new SqlParameter("@varLote", DET_INV_LOTE);
            intRetorno = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, objParam));
            return intRetorno;
        }

        public string funSearchLote()
        {
            string strRetorno = string.Empty;
            SqlParameter[] objParam = new SqlParameter[5];
            int intIndex = -1;

            intIndex++; objParam[intIndex] = new SqlParameter("@varSentencia", "SELECT_LOTE");
            intIndex++; objParam[intIndex] = new SqlParameter("@intEmpID", EMP_ID);
            intIndex++; objParam[intIndex] = new SqlParameter("@intProductoUnidadId", PRU_ID);
            intIndex++; objParam[intIndex] = new SqlParameter("PPC_ID", PPC_ID);
            intIndex++; objParam[intIndex] = new SqlParameter("@intId", PRD_ID);
            strRetorno = Convert.ToString(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, objParam));
            return strRetorno;
        }

        /// <summary>
        /// Sends only the SELECT_TIPO_PRODUCTO keyword, so no instance property affects the result;
        /// the scalar is returned as int.
        /// </summary>
        public int funSelectTipoProducto()
        {
            int intRetorno = 0;
            SqlParameter[] objParam = new SqlParameter[1];
            int intIndex = -1;

            intIndex++; objParam[intIndex] = new SqlParameter("@varSentencia", "SELECT_TIPO_PRODUCTO");
            intRetorno = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, objParam));
            return intRetorno;
        }

        #endregion

        #region Metodos Staticos

        /// <summary>
        /// Full mapper used by funSelectById. PRD_ID, PRU_ID, MAR_ID and CAT_ID are converted
        /// without a DBNull check, so a NULL in any of them throws. Every other column falls back
        /// to a default: "", 0, "-1" or DateTime.Today.
        /// </summary>
        static clsCombo funMake(SqlDataReader sdrReader)
        {
            clsCombo objRetorno = new clsCombo();

            objRetorno.PRD_ID = Convert.ToInt32(sdrReader["PRD_ID"]);
            objRetorno.PRU_ID = Convert.ToInt32(sdrReader["PRU_ID"]);
            objRetorno.MAR_ID = Convert.ToInt32(sdrReader["MAR_ID"]);
            objRetorno.CAT_ID = Convert.ToInt32(sdrReader["CAT_ID"]);
            // Convert.ToString turns DBNull into an empty string, so Trim does not throw here even
            // without a check.
            objRetorno.PRD_CODIGO = Convert.ToString(sdrReader["PRD_CODIGO"]).Trim();
            objRetorno.PRD_DESCRIPCION = sdrReader["PRD_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_DESCRIPCION"]) : "";
            objRetorno.PRD_CODIGO_BARRAS = sdrReader["PRD_CODIGO_BARRAS"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_CODIGO_BARRAS"]) : "";
            objRetorno.PRD_IVA = sdrReader["PRD_IVA"] != DBNull.Value ? Convert.ToInt32(sdrReader["PRD_IVA"]) : 0;
            objRetorno.PRD_ICE = sdrReader["PRD_ICE"] != DBNull.Value ? Convert.ToInt32(sdrReader["PRD_ICE"]) : 0;
            objRetorno.PRD_CONSEP = sdrReader["PRD_CONSEP"] != DBNull.Value ? Convert.ToInt32(sdrReader["PRD_CONSEP"]) : 0;
            objRetorno.PRD_TIPO_PERCHA = sdrReader["PRD_TIPO_PERCHA"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_TIPO_PERCHA"]) : "";
            objRetorno.PRD_TIPO_BANDEJA = sdrReader["PRD_TIPO_BANDEJA"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_TIPO_BANDEJA"]) : "";
            objRetorno.PRD_TIPO_DEDUCIBLE = sdrReader["PRD_TIPO_DEDUCIBLE"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_TIPO_DEDUCIBLE"]) : "-1";
            // Both dates come from the DEI_ columns even though the properties carry PRD_ names.
            objRetorno.PRD_FECHA_ELABORACION = sdrReader["DEI_FECHA_ELABORACION"] != DBNull.Value ? Convert.ToDateTime(sdrReader["DEI_FECHA_ELABORACION"]) : DateTime.Today;
            objRetorno.PRD_FECHA_VENCIMIENTO = sdrReader["DEI_FECHA_CADUCIDAD"] != DBNull.Value ? Convert.ToDateTime(sdrReader["DEI_FECHA_CADUCIDAD"]) : DateTime.Today;
            objRetorno.PPC_PVP = sdrReader["PPC_PVP"] != DBNull.Value ? Convert.ToDecimal(sdrReader["PPC_PVP"]) : 0;
            objRetorno.BOD_ID = sdrReader["INV_BOG_ID"] != DBNull.Value ? Convert.ToInt32(sdrReader["INV_BOG_ID"]) : 0;
            objRetorno.DET_INV_LOTE = sdrReader["DEI_LOTE"] != DBNull.Value ? Convert.ToString(sdrReader["DEI_LOTE"]) : "";
            objRetorno.COMBO_CANT = sdrReader["DEI_CANTIDAD_SALDO"] != DBNull.Value ? Convert.ToInt32(sdrReader["DEI_CANTIDAD_SALDO"]) : 0;
            objRetorno.PRD_ESTADO = sdrReader["PRD_ESTADO"] != DBNull.Value ? Convert.ToInt32(sdrReader["PRD_ESTADO"]) : 0;
            objRetorno.PRD_USUARIO_CREA = sdrReader["PRD_USUARIO_CREA"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_USUARIO_CREA"]) : "";
            objRetorno.PRD_FECHA_CREA = sdrReader["PRD_FECHA_CREA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["PRD_FECHA_CREA"]) : DateTime.Today;
            objRetorno.PRD_USUARIO_MODIFICA = sdrReader["PRD_USUARIO_MODIFICA"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_USUARIO_MODIFICA"]) : "";
            objRetorno.PRD_FECHA_MODIFICA = sdrReader["PRD_FECHA_MODIFICA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["PRD_FECHA_MODIFICA"]) : DateTime.Today;
            // Asking the reader for a column the result set lacks throws IndexOutOfRangeException.
            // The empty catch leaves PVP_DESC null in that case, so this mapper works whether or
            // not SELECT_BY_ID returns that column.
            try 
            {
                objRetorno.PVP_DESC = sdrReader["PVP_DESC"] != DBNull.Value ? Convert.ToString(sdrReader["PVP_DESC"]) : "0";
            }
            catch { }
            return objRetorno;
        }

        /// <summary>
        /// Keeps only the description, empty when DBNull, and PRU_ID, which throws on DBNull.
        /// </summary>
        static clsCombo funMakeProductosCombo(SqlDataReader sdrReader)
        {
            return new clsCombo
            {
                PRD_DESCRIPCION = sdrReader["PRD_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_DESCRIPCION"]) : string.Empty,
                PRU_ID = Convert.ToInt32(sdrReader["PRU_ID"])
            };
        }

        /// <summary>
        /// Every field has a DBNull default. For example, a row of all NULLs yields today's date,
        /// an empty lot and quantity 0.
        /// </summary>
        static clsCombo funMakeLote(SqlDataReader sdrReader)
        {
            return new clsCombo
            {
                PRD_FECHA_VENCIMIENTO = sdrReader["DEI_FECHA_CADUCIDAD"] != DBNull.Value ? Convert.ToDateTime(sdrReader["DEI_FECHA_CADUCIDAD"]) : DateTime.Today,
                DET_INV_LOTE = sdrReader["DEI_LOTE"] != DBNull.Value ? Convert.ToString(sdrReader["DEI_LOTE"]) : "",
                COMBO_CANT = sdrReader["DEI_CANTIDAD_SALDO"] != DBNull.Value ? Convert.ToInt32(sdrReader["DEI_CANTIDAD_SALDO"]) : 0
            };
        }

        /// <summary>
        /// Shared by funSelectDetalle and funSelectDetalleSaldos. PRU_ID, DEI_ID and PPC_ID throw
        /// on DBNull, while lot, expiry and quantity default to empty, today and 0; the quantity
        /// comes from PDC_CANTIDAD.
        /// </summary>
        static clsCombo funMakeDetalle(SqlDataReader sdrReader)
        {
            return new clsCombo
            {
                PRU_ID = Convert.ToInt32(sdrReader["PRU_ID"]),
                DEI_ID = Convert.ToInt32(sdrReader["DEI_ID"]),
                DET_INV_LOTE = sdrReader["PDC_LOTE"] != DBNull.Value ? Convert.ToString(sdrReader["PDC_LOTE"]) : string.Empty,
                PRD_FECHA_VENCIMIENTO = sdrReader["DEI_FECHA_CADUCIDAD"] != DBNull.Value ? Convert.ToDateTime(sdrReader["DEI_FECHA_CADUCIDAD"]) : DateTime.Today,
                COMBO_CANT = sdrReader["PDC_CANTIDAD"] != DBNull.Value ? Convert.ToInt32(sdrReader["PDC_CANTIDAD"]) : 0,
                PPC_ID = Convert.ToInt32(sdrReader["PPC_ID"])
            };
        }

        /// <summary>
        /// For example, a row with KAR_LOTE NULL and KAR_CANTIDAD 5 becomes lot "" and COMBO_CANT
        /// 5.
        /// </summary>
        static clsCombo funMakeLoteDevolucion(SqlDataReader sdrReader)
        {
            return new clsCombo
            {
                DET_INV_LOTE = sdrReader["KAR_LOTE"] != DBNull.Value ? Convert.ToString(sdrReader["KAR_LOTE"]) : "",
                COMBO_CANT = sdrReader["KAR_CANTIDAD"] != DBNull.Value ? Convert.ToInt32(sdrReader["KAR_CANTIDAD"]) : 0
            };
        }

        /// <summary>
        /// Subset of funMake used by funSelect, without company, brand, category, tax or audit
        /// fields. PRD_ID is read without a DBNull check, and a NULL PRD_CODIGO becomes "" before
        /// Trim.
        /// </summary>
        static clsCombo funMakeResumido(SqlDataReader sdrReader)
        {
            return new clsCombo
            {
                PRD_ID = Convert.ToInt32(sdrReader["PRD_ID"]),
                PRD_DESCRIPCION = sdrReader["PRD_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_DESCRIPCION"]) : "",
                PRD_CODIGO = Convert.ToString(sdrReader["PRD_CODIGO"]).Trim(),
                PRD_CODIGO_BARRAS = sdrReader["PRD_CODIGO_BARRAS"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_CODIGO_BARRAS"]) : "",

                PRD_FECHA_ELABORACION = sdrReader["DEI_FECHA_ELABORACION"] != DBNull.Value ? Convert.ToDateTime(sdrReader["DEI_FECHA_ELABORACION"]) : DateTime.Today,
                PRD_FECHA_VENCIMIENTO = sdrReader["DEI_FECHA_CADUCIDAD"] != DBNull.Value ? Convert.ToDateTime(sdrReader["DEI_FECHA_CADUCIDAD"]) : DateTime.Today,
                PPC_PVP = sdrReader["PPC_PVP"] != DBNull.Value ? Convert.ToDecimal(sdrReader["PPC_PVP"]) : 0,
                COMBO_CANT = sdrReader["DEI_CANTIDAD_SALDO"] != DBNull.Value ? Convert.ToInt32(sdrReader["DEI_CANTIDAD_SALDO"]) : 0,
                PRD_ESTADO = sdrReader["PRD_ESTADO"] != DBNull.Value ? Convert.ToInt32(sdrReader["PRD_ESTADO"]) : 0
            };
        }

        /// <summary>
        /// Keeps PRU_ID, description and PPC_ID; both ids are converted without a DBNull check.
        /// </summary>
        static clsCombo funMakeProducto(SqlDataReader sdrReader)
        {
            return new clsCombo
            {
                PRU_ID = Convert.ToInt32(sdrReader["PRU_ID"]),
                PRD_DESCRIPCION = sdrReader["PRD_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_DESCRIPCION"]) : "",
                PPC_ID = Convert.ToInt32(sdrReader["PPC_ID"])
            };
        }

        /// <summary>
        /// Every field has a default, so a NULL id becomes 0 and a NULL PVP_DESC becomes "0".
        /// Unlike in funMake, a missing PVP_DESC column is not caught here and throws.
        /// </summary>
        static clsCombo funMakePrdCombo(SqlDataReader sdrReader)
        {
            return new clsCombo
            {
                PRD_DESCRIPCION = sdrReader["PRD_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["PRD_DESCRIPCION"]) : "",
                PVP_DESC = sdrReader["PVP_DESC"] != DBNull.Value ? Convert.ToString(sdrReader["PVP_DESC"]) : "0",
                PPC_PVP = sdrReader["PPC_PVP"] != DBNull.Value ? Convert.ToDecimal(sdrReader["PPC_PVP"]) : 0,

                PPC_ID = sdrReader["PPC_ID"] != DBNull.Value ? Convert.ToInt32(sdrReader["PPC_ID"]) : 0,
                PRU_ID = sdrReader["PRU_ID"] != DBNull.Value ? Convert.ToInt32(sdrReader["PRU_ID"]) : 0
            };
        }

        #endregion

    }
}
