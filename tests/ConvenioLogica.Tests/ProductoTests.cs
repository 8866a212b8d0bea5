/*
 * Checks the static, read-only product lookups of clsProducto. These find products by barcode, by
 * a named statement plus filter field, or as one product unit with price and stock, and they also
 * list the sale units of a product. Each lookup returns typed objects that the tests compare field
 * by field with expected data.
 */
using System.Linq;
using ConvenioLogica;
using Xunit;

namespace ConvenioLogica.Tests
{
    public class ProductoTests
    {
        [Fact]
        public void buscar_por_codigo_de_barras()
        {
            var lstProductos = clsProducto.funSelectPorCodigoBarras("7861000100011", 1);

            Assert.Equal(new[] { 1, 2 }, lstProductos.Select(x => x.PRU_ID));
            Assert.All(lstProductos, x => Assert.Equal("PARACETAMOL 500MG", x.PRD_DESCRIPCION));
            Assert.Equal("GENFAR", lstProductos[0].MAR_DESCRIPCION);
            Assert.Equal("DIFARMA", lstProductos[0].TER_NOMBRE);
            Assert.Single(clsProducto.funSelectPorCodigoBarras("7861000100011", 2));
        }

        [Fact]
        public void buscar_por_parametro_segun_la_sentencia_y_el_filtro()
        {
            // The filter field is one of NOMBRE, CODIGO or BARRAS, and the value matches part of
            // the text, so "PROFENO" finds IBUPROFENO.
            var lstPorNombre = clsProducto.funSelectPorParametro("SELECT PRODUCTO", "NOMBRE", "PROFENO", 1, 1);
            Assert.Equal(new[] { 3, 4 }, lstPorNombre.Select(x => x.PRU_ID));
            Assert.Equal(1, lstPorNombre[0].TER_ID);

            // With the same filter, the convenio statement returns a narrower set: only PRU_ID 3
            // of the two units found above.
            var lstConvenio = clsProducto.funSelectPorParametro("SELECT_PRODUCTO_CONVENIO", "NOMBRE", "PROFENO", 1, 1);
            Assert.Equal(3, Assert.Single(lstConvenio).PRU_ID);

            Assert.Equal(2, Assert.Single(clsProducto.funSelectPorParametro("SELECT_PRODUCTO_CONVENIO", "CODIGO", "P0003", 1, 1)).TER_ID);
            Assert.Equal(4, Assert.Single(clsProducto.funSelectPorParametro("SELECT PRODUCTO", "BARRAS", "7861000100042", 1, 1)).PRD_ID);
            // Changing the last argument from 1 to 2 returns an empty list rather than null.
            Assert.Empty(clsProducto.funSelectPorParametro("SELECT PRODUCTO", "NOMBRE", "PROFENO", 1, 2));
        }

        [Fact]
        public void un_producto_unidad_con_precio_y_stock()
        {
            // A single unit comes back with its selling price, percentage, cost, unit of measure
            // and stock filled in.
            clsProducto objProducto = clsProducto.funSelectPorProdUni(1, 2, 2, 1);

            Assert.Equal("PARACETAMOL 500MG", objProducto.PRD_DESCRIPCION);
            Assert.Equal(9.50m, objProducto.PVP);
            Assert.Equal(5m, objProducto.PTJE);
            Assert.Equal(5.00m, objProducto.COST);
            Assert.Equal("CAJA", objProducto.UDM_DESCRIPCION);
            Assert.Equal(10, objProducto.STOCK);
            // When nothing matches, the lookup returns an object with PRU_ID 0, not null.
            Assert.Equal(0, clsProducto.funSelectPorProdUni(2, 2, 2, 1).PRU_ID);
        }

        [Fact]
        public void unidades_de_venta_de_un_producto()
        {
            var lstMedidas = clsProducto.funSelectMedida(1, 1);

            // Sale units come back with their factor, UNIDAD at 1 and CAJA at 100, in that order.
            Assert.Equal(new[] { "UNIDAD", "CAJA" }, lstMedidas.Select(x => x.UDM_DESCRIPCION));
            Assert.Equal(new[] { 1, 100 }, lstMedidas.Select(x => x.PRU_FACTOR));
            Assert.Equal(1, Assert.Single(clsProducto.funSelectMedida(2, 1)).PRU_ID);
        }
    }
}
