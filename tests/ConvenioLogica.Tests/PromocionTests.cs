/*
 * Exercises clsPromocion end to end. funNueva inserts a promotion for company 1 with a given
 * window, brand and category, and stores the returned ID on it. Each test then works on the
 * promotions it created. Other tests write to the same tables, so list checks use Contains and
 * DoesNotContain, not exact counts. The tests cover reading by ID, updates, current versus
 * filtered lists, closing expired promotions, product and prize lines, unit lookups, and both
 * reports.
 */
using System;
using System.Linq;
using ConvenioLogica;
using Xunit;

namespace ConvenioLogica.Tests
{
    public class PromocionTests
    {
        private static clsPromocion funNueva(string strDescripcion, DateTime datInicio, DateTime datFin, int intMarca = 1, int intCategoria = 1)
        {
            clsPromocion objPromocion = new clsPromocion
            {
                PRM_EMP_ID = 1, PRM_ESTADO = 1, PRM_USUARIO_CREA = "test", TPO_ID = 1, PRM_DESCRIPCION = strDescripcion,
                PRM_FECHA_INICIO = datInicio, PRM_FECHA_FIN = datFin, CNV_TER_ID = 1, PRM_TIPO_DESCUENTO = 1,
                CAT_ID = intCategoria, MAR_ID = intMarca, PRM_PTJE_DESCUENTO = 12.5m, PRM_CANTIDAD = 3
            };
            objPromocion.PRM_ID = objPromocion.funInsert();
            return objPromocion;
        }

        [Fact]
        public void crear_leer_y_editar_una_promocion()
        {
            clsPromocion objPromocion = funNueva("PROMO CREAR", DateTime.Today.AddDays(-1), DateTime.Today.AddDays(30), 2, 2);
            Assert.True(objPromocion.PRM_ID > 0);

            // Only company and ID are needed. The result carries the joined names: brand 2 reads
            // back as BAYER and category 2 as VITAMINAS.
            clsPromocion objLeida = new clsPromocion { PRM_EMP_ID = 1, PRM_ID = objPromocion.PRM_ID }.funSelectById();
            Assert.Equal("PROMO CREAR", objLeida.PRM_DESCRIPCION);
            Assert.Equal("VITAMINAS", objLeida.CAT_NOMBRE);
            Assert.Equal("BAYER", objLeida.MAR_NOMBRE);
            Assert.Equal(12.5m, objLeida.PRM_PTJE_DESCUENTO);
            Assert.Equal(3, objLeida.PRM_CANTIDAD);

            objPromocion.PRM_DESCRIPCION = "PROMO EDITADA";
            objPromocion.PRM_PTJE_DESCUENTO = 20m;
            objPromocion.PRM_USUARIO_MODIFICA = "test";
            Assert.Equal(1, objPromocion.funUpdate());
            objPromocion.PRM_FECHA_FIN = DateTime.Today.AddDays(60);
            Assert.Equal(1, objPromocion.funUpdateFechaFin());

            objLeida = new clsPromocion { PRM_EMP_ID = 1, PRM_ID = objPromocion.PRM_ID }.funSelectById();
            Assert.Equal("PROMO EDITADA", objLeida.PRM_DESCRIPCION);
            Assert.Equal(20m, objLeida.PRM_PTJE_DESCUENTO);
            Assert.Equal(DateTime.Today.AddDays(60), objLeida.PRM_FECHA_FIN);
        }

        [Fact]
        public void listar_promociones_con_y_sin_filtros()
        {
            clsPromocion objVigente = funNueva("PROMO VIGENTE", DateTime.Today.AddDays(-5), DateTime.Today, 3, 3);
            clsPromocion objFutura = funNueva("PROMO FUTURA", DateTime.Today.AddDays(10), DateTime.Today.AddDays(20), 1, 1);

            // The static list includes a promotion ending today and leaves out one starting in ten
            // days, so it returns promotions currently in effect.
            var lstOferta = clsPromocion.funSelect().Select(x => x.PRM_ID).ToList();
            Assert.Contains(objVigente.PRM_ID, lstOferta);
            Assert.DoesNotContain(objFutura.PRM_ID, lstOferta);

            // An object with no filters set returns promotions regardless of their dates.
            var lstTodas = new clsPromocion().funSelectFiltro().Select(x => x.PRM_ID).ToList();
            Assert.Contains(objVigente.PRM_ID, lstTodas);
            Assert.Contains(objFutura.PRM_ID, lstTodas);
            // CNV_TER_ID 2 excludes a promotion created with CNV_TER_ID 1.
            Assert.DoesNotContain(objVigente.PRM_ID, new clsPromocion { CNV_TER_ID = 2 }.funSelectFiltro().Select(x => x.PRM_ID));

            var lstMarca = new clsPromocion { MAR_ID = 3 }.funSelectFiltro();
            Assert.Contains(objVigente.PRM_ID, lstMarca.Select(x => x.PRM_ID));
            Assert.DoesNotContain(objFutura.PRM_ID, lstMarca.Select(x => x.PRM_ID));
            Assert.All(lstMarca, x => Assert.Equal("PFIZER", x.MAR_NOMBRE));

            // A window of days 8 to 9 excludes the promotion that ends today.
            var lstFechas = new clsPromocion { PRM_FECHA_INICIO = DateTime.Today.AddDays(8), PRM_FECHA_FIN = DateTime.Today.AddDays(9) }.funSelectFiltro();
            Assert.DoesNotContain(objVigente.PRM_ID, lstFechas.Select(x => x.PRM_ID));

            Assert.Contains(objVigente.PRM_ID, new clsPromocion { MAR_ID = 3 }.funSelectPromMarcas().Select(x => x.PRM_ID));
            Assert.DoesNotContain(objFutura.PRM_ID, new clsPromocion { MAR_ID = 3 }.funSelectPromMarcas().Select(x => x.PRM_ID));
            Assert.Contains(objFutura.PRM_ID, new clsPromocion { CAT_ID = 1 }.funSelectPromCategoria().Select(x => x.PRM_ID));
        }

        [Fact]
        public void cerrar_promociones_vencidas_y_no_las_vigentes()
        {
            clsPromocion objVencida = funNueva("PROMO VENCIDA", DateTime.Today.AddDays(-20), DateTime.Today.AddDays(-1));
            clsPromocion objVigente = funNueva("PROMO AL DIA", DateTime.Today.AddDays(-1), DateTime.Today);

            // Only the company is set, so the count covers every expired promotion of company 1
            // and is checked only as at least one. The promotion that ended yesterday closes to
            // state 0, while the one ending today keeps state 1.
            int intCerradas = new clsPromocion { PRM_EMP_ID = 1, PRM_USUARIO_MODIFICA = "test" }.funUpdateEstadoFechaFin();

            Assert.True(intCerradas >= 1);
            Assert.Equal(0, new clsPromocion { PRM_EMP_ID = 1, PRM_ID = objVencida.PRM_ID }.funSelectById().PRM_ESTADO);
            Assert.Equal(1, new clsPromocion { PRM_EMP_ID = 1, PRM_ID = objVigente.PRM_ID }.funSelectById().PRM_ESTADO);
            // A second run closes nothing, so promotions already closed are not counted again.
            Assert.Equal(0, new clsPromocion { PRM_EMP_ID = 1, PRM_USUARIO_MODIFICA = "test" }.funUpdateEstadoFechaFin());
        }

        [Fact]
        public void productos_y_premios_de_una_promocion()
        {
            clsPromocion objPromocion = funNueva("PROMO PRODUCTOS", DateTime.Today, DateTime.Today.AddDays(10));
            // Before any line is added, the check for unit 4 in this promotion gives 0.
            Assert.Equal(0, objPromocion.funSelectValidaProductoPromocion(4));

            clsPromocion objDetalle = new clsPromocion { PRM_EMP_ID = 1, PRM_ID = objPromocion.PRM_ID, PRM_USUARIO_CREA = "test", PRM_PTJE_DESCUENTO = 15m, DPR_ESTADO = 1, PMIO_ESTADO = 1, PMIO_CANTIDAD = 2 };
            // The same object is reused. PRU_ID, PPC_ID and PRU_FACTOR are set for a product line
            // here and reset for a prize below. PRM_PTJE_DESCUENTO and the states carry over to
            // both.
            objDetalle.PRU_ID = 4; objDetalle.PPC_ID = 4; objDetalle.PRU_FACTOR = 50;
            Assert.True(objDetalle.funInsertDetalle() > 0);
            objDetalle.PRU_ID = 5; objDetalle.PPC_ID = 5; objDetalle.PRU_FACTOR = 1;
            Assert.True(objDetalle.funInsertPremio() > 0);

            // Only the product line is listed, not the prize. It carries cost 6.00, factor 50 and
            // the 15 percent discount set on the object.
            var lstProductos = objDetalle.funSelectProductos();
            Assert.Single(lstProductos);
            Assert.Equal("IBUPROFENO 400MG", lstProductos[0].PRD_NOMBRE);
            Assert.Equal(6.00m, lstProductos[0].COST);
            Assert.Equal(50, lstProductos[0].PRU_FACTOR);
            Assert.Equal(15m, lstProductos[0].PRM_PTJE_DESCUENTO);
            var lstPremios = objDetalle.funSelectPremios();
            Assert.Equal("VITAMINA C 1G", Assert.Single(lstPremios).PRD_NOMBRE);

            Assert.Equal(1, objPromocion.funSelectValidaProductoPromocion(4));

            // Each call disables one row, the product line and the prize respectively. Afterwards
            // both lists come back empty and the check for unit 4 is back to 0.
            Assert.Equal(1, objDetalle.funUpdateTodosProductos());
            Assert.Equal(1, objDetalle.funUpdateTodosBonificacion());
            Assert.Empty(objDetalle.funSelectProductos());
            Assert.Empty(objDetalle.funSelectPremios());
            Assert.Equal(0, objPromocion.funSelectValidaProductoPromocion(4));
        }

        [Fact]
        public void desactivar_las_lineas_de_un_producto_unidad()
        {
            clsPromocion objPromocion = funNueva("PROMO ESTADO", DateTime.Today, DateTime.Today.AddDays(10));
            clsPromocion objDetalle = new clsPromocion { PRM_EMP_ID = 1, PRM_ID = objPromocion.PRM_ID, PRM_USUARIO_CREA = "test", DPR_ESTADO = 1, PRU_ID = 6, PPC_ID = 6, PRU_FACTOR = 20 };
            objDetalle.funInsertDetalle();

            Assert.Equal(1, objPromocion.funUpdateEstado(6, "test"));
            Assert.Equal(0, objPromocion.funSelectValidaProductoPromocion(6));
            Assert.Equal(0, objPromocion.funUpdateEstado(6, "test"));
        }

        [Fact]
        public void buscar_producto_unidad_precio_y_factor()
        {
            clsPromocion objProducto = new clsPromocion().funSelectProducto(2, 2, 1, 1);
            Assert.Equal("PARACETAMOL 500MG", objProducto.PRD_NOMBRE);
            Assert.Equal(2, objProducto.PPC_ID);

            // The factor lookup depends on the company. Unit 2 gives 100 in company 1 and 0 in
            // company 2, where nothing matches.
            Assert.Equal(100, new clsPromocion { PRU_ID = 2, PRM_EMP_ID = 1 }.funSelectFactor());
            Assert.Equal(0, new clsPromocion { PRU_ID = 2, PRM_EMP_ID = 2 }.funSelectFactor());
            Assert.Equal(1, new clsPromocion { PRM_EMP_ID = 2 }.funSelectProdUnid());
        }

        [Fact]
        public void reportes_de_promocion_y_de_ventas()
        {
            // funSelectReporte takes a full SQL statement and returns its rows as a DataTable. The
            // ORDER BY makes row 1 the IBUPROFENO product.
            var dtbReporte = clsPromocion.funSelectReporte("SELECT PRD_ID, PRD_DESCRIPCION FROM producto WHERE PRD_MAR_ID = 1 ORDER BY PRD_ID");
            Assert.Equal(2, dtbReporte.Rows.Count);
            Assert.Equal("IBUPROFENO 400MG", dtbReporte.Rows[1]["PRD_DESCRIPCION"]);

            clsPromocion objPromocion = funNueva("PROMO VENTAS", new DateTime(2026, 11, 6), new DateTime(2026, 12, 2));
            new clsPromocion { PRM_EMP_ID = 1, PRM_ID = objPromocion.PRM_ID, PRM_USUARIO_CREA = "test", DPR_ESTADO = 1, PRU_ID = 1, PPC_ID = 1, PRU_FACTOR = 1 }.funInsertDetalle();

            // Dates are passed as yyyy-MM-dd text. Up to 31 December one sale of 30 units is
            // found. Up to 30 November nothing is found, so that sale falls after 30 November.
            var lstVentas = clsRepVentasPromo.funSelect(objPromocion.PRM_ID.Value, "2026-11-01", "2026-12-31");
            var objVenta = Assert.Single(lstVentas);
            Assert.Equal(30, objVenta.DDO_CANTIDAD);
            Assert.Equal("001-001-000000103", objVenta.DOC_DOCUMENTO_REFERENCIA);
            Assert.Equal("PEREZ LOPEZ JUAN", objVenta.TER_RAZONSOCIAL);
            Assert.Equal("GENFAR", objVenta.MAR_DESCRIPCION);
            Assert.Empty(clsRepVentasPromo.funSelect(objPromocion.PRM_ID.Value, "2026-11-01", "2026-11-30"));
        }
    }
}
