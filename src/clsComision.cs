/*
 * Maps commission records to one stored procedure. Every public method fills an array of
 * SqlParameter whose first entry, @varSentencia, names the operation, then runs it on the
 * BDD_PUNTO_VENTA connection through SqlData. Callers set the instance properties first, because
 * each method reads its filters and values from them instead of from arguments. Result rows become
 * new instances through funMake or funMakeCombo, or plain lists of ids and dates. Updates and
 * inserts return an Int32 from SqlData.NonQuery or SqlData.Scalar, so one class serves as both the
 * row data and the query object.
 */
using System;
using System.Collections.Generic;
using Datos;
using System.Data.SqlClient;

namespace ConvenioLogica
{
    public class clsComision
    {
        const String strSP = "prc_ptv_mantenimiento_comision";
        #region Declaracion
        public int CMN_ID { get; set; }
        public int EMP_ID { get; set; }
        /// <summary>
        /// PER_ID, MAR_ID and TER_ID are nullable so a filter can be left unset, but funMake writes
        /// 0 when their column is null, so a loaded record never carries null in them.
        /// </summary>
        public int? PER_ID { get; set; }
        public int? PRD_ID { get; set; }
        public int? MAR_ID { get; set; }
        public int? TER_ID { get; set; }
        public DateTime? CMN_FECHA_EFECTIVA { get; set; }
        public string CMN_FECHA_EFECTIVA_DESC { get; set; }
        public DateTime? CMN_FECHA_CORTE { get; set; }
        public string CMN_FECHA_CORTE_DESC { get; set; }
        public string CMN_DESCRIPCION { get; set; }
        public string CMN_PRD_ID_DESC { get; set; }
        public int? CMN_ESTADO { get; set; }
        public string CMN_ESTADO_DESC { get; set; }
        public Int32 CMN_FLAG_PRODUCTO { get; set; }
        public string CMN_USUARIO_CREA { get; set; }
        public DateTime CMN_FECHA_CREA { get; set; }
        public string CMN_USUARIO_MODIFICA { get; set; }
        public DateTime CMN_FECHA_MODIFICA { get; set; }
        public Int32 CMN_TIPO_COMISION { get; set; }
        #endregion
       
        #region Consultar

        /// <summary>
        /// Lists commissions filtered by company, period, state and the effective and cut-off dates
        /// taken from the properties. Each row becomes a new instance built by funMake, and no rows
        /// gives an empty list rather than null.
        /// </summary>
        public List<clsComision> funSelect()
        {
            List<clsComision> oComisiones = new List<clsComision>();
            
            SqlParameter[] aParam = new SqlParameter[7];

            // The index starts at -1 and is incremented before every assignment, so the first
            // parameter lands in slot 0; adding a parameter means one more increment-and-assign
            // pair.
            Int32 i = -1;
            i += 1;
            aParam[i] = new SqlParameter("@varSentencia", "SELECT");
            i += 1;
            aParam[i] = new SqlParameter("@intEmpId", EMP_ID);
            i += 1;
            aParam[i] = new SqlParameter("@intPeriodoId", PER_ID);
            i += 1;
            aParam[i] = new SqlParameter("@intEstado", CMN_ESTADO);
            i += 1;
            aParam[i] = new SqlParameter("@datFechaEfectiva", CMN_FECHA_EFECTIVA);
            i += 1;
            aParam[i] = new SqlParameter("@datFechaHasta", CMN_FECHA_CORTE);
            // The using block disposes the reader after the last row, and also when funMake throws
            // partway through.
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, aParam))
            {
                while (sdrReader.Read())
                {
                    oComisiones.Add(funMake(sdrReader));
                }
            }
            return oComisiones;
        }
        /// <summary>
        /// Lighter query for selection lists, filtered by TER_ID and EMP_ID; funMakeCombo fills
        /// only the id and description of each item.
        /// </summary>
        public List<clsComision> funSelectCombo()
        {
            List<clsComision> oComisiones = new List<clsComision>();

            SqlParameter[] aParam = new SqlParameter[7];

            Int32 i = -1;
            i += 1;
            aParam[i] = new SqlParameter("@varSentencia", "SELECT_COMBO");
            i += 1;
            aParam[i] = new SqlParameter("@intTerceroId", TER_ID);
            i += 1;
            aParam[i] = new SqlParameter("@intEmpId", EMP_ID);
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, aParam))
            {
                while (sdrReader.Read())
                {
                    oComisiones.Add(funMakeCombo(sdrReader));
                }
            }
            return oComisiones;
        }
        /// <summary>
        /// Looks up CMN_ID within EMP_ID. With no row the result is a blank instance with default
        /// values rather than null, and if several rows came back the loop keeps the last one.
        /// </summary>
        public clsComision funSelectById()
        {
            clsComision oComision = new clsComision();
            SqlParameter[] aParam = new SqlParameter[7];

            Int32 i = -1;
            i += 1;
            aParam[i] = new SqlParameter("@varSentencia", "SELECT_BY_ID");
            i += 1;
            aParam[i] = new SqlParameter("@intEmpId", EMP_ID);
            i += 1;
            aParam[i] = new SqlParameter("@intId", CMN_ID);
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, aParam))
            {
                while (sdrReader.Read())
                {
                    oComision = funMake(sdrReader);
                }
            }
            return oComision;
        }


        #endregion

        #region Modificar
        /// <summary>
        /// Writes the editable fields of CMN_ID and returns SqlData.NonQuery's result converted to
        /// Int32. MAR_ID and TER_ID are not among the parameters, so this call does not send them.
        /// </summary>
        public Int32 funUpdate()
        {
            Int32 iResult = 0;
            SqlParameter[] aParam = new SqlParameter[11];

            Int32 i = -1;
            i += 1;
            aParam[i] = new SqlParameter("@varSentencia", "UPDATE");
            i += 1;
            aParam[i] = new SqlParameter("@intId", CMN_ID);
            i += 1;
            aParam[i] = new SqlParameter("@intEmpId", EMP_ID);
            i += 1;
            aParam[i] = new SqlParameter("@varDescripcion", CMN_DESCRIPCION);
            i += 1;            
            aParam[i] = new SqlParameter("@intPeriodoId", PER_ID);
            i += 1;
            aParam[i] = new SqlParameter("@datFechaEfectiva", CMN_FECHA_EFECTIVA);
            i += 1;
            aParam[i] = new SqlParameter("@intFlagProducto", CMN_FLAG_PRODUCTO);
            i += 1;
            aParam[i] = new SqlParameter("@intEstado", CMN_ESTADO);
            i += 1;            
            // The creating user's property doubles as the acting user here, so callers must set
            // CMN_USUARIO_CREA before an update.
            aParam[i] = new SqlParameter("@varUsuario", CMN_USUARIO_CREA);
            i += 1;
            aParam[i] = new SqlParameter("@intTipoComision", CMN_TIPO_COMISION);
            iResult = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, aParam));
            return iResult;
        }
        /// <summary>
        /// Sends only the SELECT_COMISION_VERIFICA operation and no instance property, so the
        /// result does not depend on which record this instance holds.
        /// </summary>
        public Int32 funUpdateCalculoComision()
        {
            Int32 iResult = 0;
            SqlParameter[] aParam = new SqlParameter[1];

            Int32 i = -1;
            i += 1;
            aParam[i] = new SqlParameter("@varSentencia", "SELECT_COMISION_VERIFICA");
            iResult = Convert.ToInt32(SqlData.NonQuery(Constantes.BDD_PUNTO_VENTA, strSP, aParam));
            return iResult;
        }
        #endregion

        #region Insertar

        /// <summary>
        /// Sends the full set of creation values, including MAR_ID and TER_ID, and returns the
        /// value from SqlData.Scalar through Convert.ToInt32. A null result becomes 0, while
        /// DBNull.Value would throw InvalidCastException.
        /// </summary>
        public Int32 funInsert()
        {
            Int32 iResult = 0;
            SqlParameter[] aParam = new SqlParameter[12];

            Int32 i = -1;                       
            i += 1;
            aParam[i] = new SqlParameter("@varSentencia", "INSERT");
            i += 1;
            aParam[i] = new SqlParameter("@intEmpId", EMP_ID);
            i += 1;
            aParam[i] = new SqlParameter("@intPeriodoId", PER_ID);
            i += 1;
            aParam[i] = new SqlParameter("@intMarcaId", MAR_ID);
            i += 1;
            aParam[i] = new SqlParameter("@intTerceroId", TER_ID);
            i += 1;
            aParam[i] = new SqlParameter("@varDescripcion", CMN_DESCRIPCION);
            i += 1;
            aParam[i] = new SqlParameter("@datFechaEfectiva", CMN_FECHA_EFECTIVA);
            i += 1;
            aParam[i] = new SqlParameter("@intFlagProducto", CMN_FLAG_PRODUCTO);
            i += 1;
            aParam[i] = new SqlParameter("@intEstado", CMN_ESTADO);
            i += 1;            
            aParam[i] = new SqlParameter("@varUsuario", CMN_USUARIO_CREA);
            i += 1;
            aParam[i] = new SqlParameter("@intTipoComision", CMN_TIPO_COMISION);
            iResult = Convert.ToInt32(SqlData.Scalar(Constantes.BDD_PUNTO_VENTA, strSP, aParam));
            return iResult;
        }

        #endregion
        /// <summary>
        /// Returns the process dates stored for CMN_ID within EMP_ID. A null CCT_FECHA_PROCESO is
        /// replaced by today's date, so the list has one entry per row and holds no missing value.
        /// </summary>
        public List<DateTime> funSelectFechaProceso()
        {
            List<DateTime> oFechas = new List<DateTime>();

            SqlParameter[] aParam = new SqlParameter[3];

            Int32 i = -1;
            i += 1;
            aParam[i] = new SqlParameter("@varSentencia", "SELECT_FECHA_PROCESO");
            i += 1;
            aParam[i] = new SqlParameter("@intEmpId", EMP_ID);
            i += 1;
            aParam[i] = new SqlParameter("@intId", CMN_ID);
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, aParam))
            {
                while (sdrReader.Read())
                {
                    oFechas.Add(sdrReader["CCT_FECHA_PROCESO"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CCT_FECHA_PROCESO"]) : DateTime.Today);
                }
            }
            return oFechas;
        }

        /// <summary>
        /// Lists the product ids for MAR_ID. Each PRD_ID is parsed from its text form, so the
        /// column must hold a non-null integer; a null gives an empty string and int.Parse throws
        /// FormatException.
        /// </summary>
        public List<int> funSelectProductosMarca()
        {
            List<int> oProductos = new List<int>();

            SqlParameter[] aParam = new SqlParameter[2];

            Int32 i = -1;
            i += 1;
            aParam[i] = new SqlParameter("@varSentencia", "SELECT_PRODUCTO_MARCA");
            i += 1;
            aParam[i] = new SqlParameter("@intMarcaId", MAR_ID);
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, aParam))
            {
                while (sdrReader.Read())
                {
                    oProductos.Add(int.Parse(sdrReader["PRD_ID"].ToString()));
                }
            }
            return oProductos;
        }
        /// <summary>
        /// Same parsing rule as funSelectProductosMarca, keyed by TER_ID instead of MAR_ID.
        /// </summary>
        public List<int> funSelectProductosProveedor()
        {
            List<int> oProductos = new List<int>();

            SqlParameter[] aParam = new SqlParameter[2];

            Int32 i = -1;
            i += 1;
            aParam[i] = new SqlParameter("@varSentencia", "SELECT_PRODUCTO_PROV");
            i += 1;
            aParam[i] = new SqlParameter("@intTerceroId", TER_ID);
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, aParam))
            {
                while (sdrReader.Read())
                {
                    oProductos.Add(int.Parse(sdrReader["PRD_ID"].ToString()));
                }
            }
            return oProductos;
        }

        /// <summary>
        /// Only the operation name is sent, so the result is the same whatever properties this
        /// instance holds.
        /// </summary>
        public List<int> funSelectComProductosVigentes()
        {
            List<int> iProductos = new List<int>();

            SqlParameter[] aParam = new SqlParameter[11];

            Int32 i = -1;
            i += 1;
            aParam[i] = new SqlParameter("@varSentencia", "SELECT_CMN_PROD_VIGENTE");
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, aParam))
            {
                while (sdrReader.Read())
                {
                    iProductos.Add(int.Parse(sdrReader["PRD_ID"].ToString()));
                }
            }
            return iProductos;
        }
        /// <summary>
        /// Each entry is a CMN_ID read from the rows, not a product id.
        /// </summary>
        public List<int> funSelectComTodosProductos()
        {
            List<int> iComisiones = new List<int>();

            SqlParameter[] aParam = new SqlParameter[1];

            Int32 i = -1;
            i += 1;
            aParam[i] = new SqlParameter("@varSentencia", "SELECT_CMN_TODOS");
            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, aParam))
            {
                while (sdrReader.Read())
                {
                    iComisiones.Add(int.Parse(sdrReader["CMN_ID"].ToString()));
                }
            }
            return iComisiones;
        }

        #region Funciones configuracion

        /// <summary>
        /// Builds one instance from the current reader row. Null columns map to 0, an empty string
        /// or DateTime.Today, so a record loaded here and passed back to funUpdate sends 0 or
        /// today's date where the database held null. Every column named here must exist in the
        /// result set, or the reader indexer throws IndexOutOfRangeException.
        /// </summary>
        private static clsComision funMake(SqlDataReader sdrReader)
        {
            clsComision oComision = new clsComision();
            oComision.CMN_ID = Convert.ToInt32(sdrReader["CMN_ID"]);
            oComision.EMP_ID = Convert.ToInt32(sdrReader["EMP_ID"]);
            oComision.PER_ID = sdrReader["PER_ID"] != DBNull.Value ? Convert.ToInt32(sdrReader["PER_ID"]) :0;
            oComision.MAR_ID = sdrReader["MAR_ID"] != DBNull.Value ? Convert.ToInt32(sdrReader["MAR_ID"]) : 0;
            oComision.TER_ID = sdrReader["TER_ID"] != DBNull.Value ? Convert.ToInt32(sdrReader["TER_ID"]) : 0;
            oComision.CMN_DESCRIPCION = sdrReader["CMN_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["CMN_DESCRIPCION"]) : "";
            // The flag is read as Int16 and widened into the Int32 property, so a stored value
            // outside the Int16 range throws OverflowException here.
            oComision.CMN_FLAG_PRODUCTO = sdrReader["CMN_FLAG_PRODUCTO"] == DBNull.Value ? 0 : Convert.ToInt16(sdrReader["CMN_FLAG_PRODUCTO"]);
            oComision.CMN_FECHA_EFECTIVA = sdrReader["CMN_FECHA_EFECTIVA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CMN_FECHA_EFECTIVA"]) : DateTime.Today;
            oComision.CMN_ESTADO = sdrReader["CMN_ESTADO"] != DBNull.Value ? Convert.ToInt32(sdrReader["CMN_ESTADO"]) : 0;
            oComision.CMN_USUARIO_CREA = sdrReader["CMN_USUARIO_CREA"] != DBNull.Value ? Convert.ToString(sdrReader["CMN_USUARIO_CREA"]) : "";
            oComision.CMN_FECHA_CREA = sdrReader["CMN_FECHA_CREA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CMN_FECHA_CREA"]) : DateTime.Today;
            oComision.CMN_USUARIO_MODIFICA = sdrReader["CMN_USUARIO_MODIFICA"] != DBNull.Value ? Convert.ToString(sdrReader["CMN_USUARIO_MODIFICA"]) : "";
            oComision.CMN_FECHA_MODIFICA = sdrReader["CMN_FECHA_MODIFICA"] != DBNull.Value ? Convert.ToDateTime(sdrReader["CMN_FECHA_MODIFICA"]) : DateTime.Today;
            // The cut-off date comes from FECHA_PROX_PROCESO. Like the other dates it defaults to
            // today when null, so a missing date cannot be told apart from today.
            oComision.CMN_FECHA_CORTE = sdrReader["FECHA_PROX_PROCESO"] != DBNull.Value ? Convert.ToDateTime(sdrReader["FECHA_PROX_PROCESO"]) : DateTime.Today;
            oComision.CMN_TIPO_COMISION = sdrReader["CMN_TIPO_COMISION"] == DBNull.Value ? 0 : Convert.ToInt16(sdrReader["CMN_TIPO_COMISION"]);
            return oComision;
        }
        /// <summary>
        /// Only CMN_ID and CMN_DESCRIPCION are set. Every other property keeps its default, for
        /// example 0 for EMP_ID and null for the nullable ids.
        /// </summary>
        private static  clsComision funMakeCombo(SqlDataReader sdrReader)
        {
            return new clsComision()
            {
                CMN_ID = Convert.ToInt32(sdrReader["CMN_ID"]),
                CMN_DESCRIPCION = sdrReader["CMN_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["CMN_DESCRIPCION"]) : ""                
            };
        }
        #endregion
    }
}
