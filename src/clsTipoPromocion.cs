/*
 * Lists the promotion types of one company. funSelect sends TPO_EMP_ID, which must be set on the
 * instance beforehand, to the promotion procedure and turns each returned row into a new
 * clsTipoPromocion through funMakeTipo.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System;
using Datos;

namespace ConvenioLogica
{
    public class clsTipoPromocion
    {
        private const string strSP = "prc_ptv_mantenimiento_promocion";

        public string TPO_DESCRIPCION { get; set; }
        public int TPO_ID { get; set; }
        public int TPO_EMP_ID { get; set; }
        public int TPO_ESTADO { get; set; }
        public string TPO_CODIGO { get; set; }

        /// <summary>
        /// Uses the instance only for TPO_EMP_ID and returns an empty list when the procedure
        /// returns no rows.
        /// </summary>
        public List<clsTipoPromocion> funSelect()
        {
            List<clsTipoPromocion> pLstReturn = new List<clsTipoPromocion>();
            SqlParameter[] arrParam = new SqlParameter[2];
            int intOrden = -1;

            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@varSentencia", "SELECT TIPO");
            intOrden = intOrden + 1;
            arrParam[intOrden] = new SqlParameter("@intIdEmpresa", TPO_EMP_ID);

            using (SqlDataReader sdrReader = SqlData.Reader(Constantes.BDD_PUNTO_VENTA, strSP, arrParam))
            {
                while (sdrReader.Read())
                {
                    pLstReturn.Add(funMakeTipo(sdrReader));
                }
            }

            return pLstReturn;
        }

        /// <summary>
        /// TPO_ID and TPO_ESTADO are converted without a DBNull check, so both must be non-null in
        /// every row. TPO_EMP_ID is not read back and stays 0 in the results.
        /// </summary>
        private static clsTipoPromocion funMakeTipo(SqlDataReader sdrReader)
        {
            return new clsTipoPromocion
            {
                TPO_ID = Convert.ToInt32(sdrReader["TPO_ID"]),
                TPO_DESCRIPCION = sdrReader["TPO_DESCRIPCION"] != DBNull.Value ? Convert.ToString(sdrReader["TPO_DESCRIPCION"]) : "",
                TPO_ESTADO = Convert.ToInt32(sdrReader["TPO_ESTADO"]),
                TPO_CODIGO = sdrReader["TPO_CODIGO"] != DBNull.Value ? Convert.ToString(sdrReader["TPO_CODIGO"]) : "",
            };
        }

    }
}
