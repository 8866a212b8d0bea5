using System;

namespace Datos
{
    /// <summary>
    /// Cadenas de conexión del punto de venta, leídas de las variables de entorno del mismo nombre.
    /// </summary>
    public static class Constantes
    {
        public static string BDD_PUNTO_VENTA
        {
            get { return Environment.GetEnvironmentVariable("BDD_PUNTO_VENTA"); }
        }

        public static string BDD_PUNTO_VENTA_WS
        {
            get { return Environment.GetEnvironmentVariable("BDD_PUNTO_VENTA_WS"); }
        }
    }
}
