using System.Data;
using System.Data.SqlClient;

namespace Datos
{
    /// <summary>
    /// Acceso a los procedimientos almacenados de SQL Server.
    /// </summary>
    public static class SqlData
    {
        #region Métodos

        /// <summary>
        /// Ejecuta el procedimiento y devuelve su lector; la conexión se cierra al cerrar el lector.
        /// </summary>
        public static SqlDataReader Reader(string strConexion, string strSP, SqlParameter[] arrParam)
        {
            SqlConnection objConexion = new SqlConnection(strConexion);
            try
            {
                objConexion.Open();
                return funComando(objConexion, null, strSP, arrParam).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                objConexion.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Ejecuta el procedimiento y devuelve la primera columna de la primera fila.
        /// </summary>
        public static object Scalar(string strConexion, string strSP, SqlParameter[] arrParam)
        {
            using (SqlConnection objConexion = new SqlConnection(strConexion))
            {
                objConexion.Open();
                return funComando(objConexion, null, strSP, arrParam).ExecuteScalar();
            }
        }

        /// <summary>
        /// Ejecuta el procedimiento dentro de la transacción del llamador; el commit queda a su cargo.
        /// </summary>
        public static object Scalar(SqlTransaction tran, string strSP, SqlParameter[] arrParam)
        {
            return funComando(tran.Connection, tran, strSP, arrParam).ExecuteScalar();
        }

        /// <summary>
        /// Ejecuta el procedimiento y devuelve las filas afectadas.
        /// </summary>
        public static int NonQuery(string strConexion, string strSP, SqlParameter[] arrParam)
        {
            using (SqlConnection objConexion = new SqlConnection(strConexion))
            {
                objConexion.Open();
                return funComando(objConexion, null, strSP, arrParam).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Ejecuta una sentencia SQL y devuelve sus filas.
        /// </summary>
        public static DataTable ReaderQuery(string strConexion, string strQuery)
        {
            using (SqlConnection objConexion = new SqlConnection(strConexion))
            using (SqlDataAdapter objAdaptador = new SqlDataAdapter(strQuery, objConexion))
            {
                DataTable dtbDatos = new DataTable();
                objAdaptador.Fill(dtbDatos);
                return dtbDatos;
            }
        }

        /// <summary>
        /// Ejecuta el procedimiento y devuelve sus filas.
        /// </summary>
        public static DataTable GetData(string strSP, string strConexion, SqlParameter[] arrParam)
        {
            using (SqlConnection objConexion = new SqlConnection(strConexion))
            using (SqlDataAdapter objAdaptador = new SqlDataAdapter(funComando(objConexion, null, strSP, arrParam)))
            {
                DataTable dtbDatos = new DataTable();
                objAdaptador.Fill(dtbDatos);
                return dtbDatos;
            }
        }

        private static SqlCommand funComando(SqlConnection objConexion, SqlTransaction tran, string strSP, SqlParameter[] arrParam)
        {
            SqlCommand cmdComando = new SqlCommand(strSP, objConexion, tran);
            cmdComando.CommandType = CommandType.StoredProcedure;
            foreach (SqlParameter objParametro in arrParam)
            {
                if (objParametro != null)
                {
                    cmdComando.Parameters.Add(objParametro);
                }
            }
            return cmdComando;
        }

        #endregion
    }
}
