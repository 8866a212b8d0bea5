/*
 * Integration tests for commission plans, their amount ranges, the products chosen for a plan, and
 * the period-end commission calculation with its reports. A plan's flag decides how products are
 * chosen: with flag 0 it shows up in funSelectComTodosProductos, and with flag 1 products are
 * attached one by one through clsComercialProducto. The calculation test builds plans whose
 * effective date has passed and one that starts today, then checks that only the past ones are
 * processed and reported.
 */
using System;
using System.Linq;
using ConvenioLogica;
using Xunit;

namespace ConvenioLogica.Tests
{
    public class ComisionTests
    {
        /// <summary>
        /// Only the effective date and the product flag vary between tests. Every plan uses period
        /// 1, brand 1 and tercero 1.
        /// </summary>
        private static clsComision funNuevo(DateTime datEfectiva, int intFlagProducto, int? intMarca = 1)
        {
            clsComision objComision = new clsComision
            {
                EMP_ID = 1, PER_ID = 1, MAR_ID = intMarca, TER_ID = 1, CMN_DESCRIPCION = "COMISION GENFAR", CMN_FECHA_EFECTIVA = datEfectiva,
                CMN_FLAG_PRODUCTO = intFlagProducto, CMN_ESTADO = 1, CMN_USUARIO_CREA = "test", CMN_TIPO_COMISION = 1
            };
            objComision.CMN_ID = objComision.funInsert();
            return objComision;
        }

        /// <summary>
        /// RNG_TIPO is either PORCENTAJE (the amount is a percent of sales) or VALOR (a fixed
        /// amount), judging by the calculation test's expected results.
        /// </summary>
        private static void funRango(int intComision, decimal decDesde, decimal decHasta, string strTipo, decimal decComision)
        {
            new clsRango { EMP_ID = 1, CMN_ID = intComision, RNG_DESCRIPCION = "RANGO", RNG_TIPO = strTipo, RNG_MONTO_DESDE = decDesde, RNG_MONTO_HASTA = decHasta, RNG_MONTO_COMISION = decComision, RNG_ESTADO = 1, RNG_USUARIO_CREA = "test" }.funInsert();
        }

        [Fact]
        public void planes_de_comision()
        {
            clsComision objComision = funNuevo(DateTime.Today, 0);
            Assert.True(objComision.CMN_ID > 0);

            clsComision objLeido = new clsComision { EMP_ID = 1, CMN_ID = objComision.CMN_ID }.funSelectById();
            Assert.Equal("COMISION GENFAR", objLeido.CMN_DESCRIPCION);
            // With PER_ID 1, the corte date read back is one month after the effective date.
            Assert.Equal(DateTime.Today.AddMonths(1), objLeido.CMN_FECHA_CORTE);
            Assert.Contains(objComision.CMN_ID, new clsComision { EMP_ID = 1 }.funSelect().Select(x => x.CMN_ID));
            // Filtering on state 0 must leave out this active plan.
            Assert.DoesNotContain(objComision.CMN_ID, new clsComision { EMP_ID = 1, CMN_ESTADO = 0 }.funSelect().Select(x => x.CMN_ID));
            Assert.Contains(objComision.CMN_ID, new clsComision { EMP_ID = 1, TER_ID = 1 }.funSelectCombo().Select(x => x.CMN_ID));

            objComision.CMN_DESCRIPCION = "COMISION EDITADA";
            objComision.PER_ID = 2;
            Assert.Equal(1, objComision.funUpdate());
            objLeido = new clsComision { EMP_ID = 1, CMN_ID = objComision.CMN_ID }.funSelectById();
            Assert.Equal("COMISION EDITADA", objLeido.CMN_DESCRIPCION);
            // Changing PER_ID to 2 moves the corte date to three months after the effective date,
            // so the period decides the interval.
            Assert.Equal(DateTime.Today.AddMonths(3), objLeido.CMN_FECHA_CORTE);
            // The plan no longer matches the PER_ID 1 filter once its period has changed.
            Assert.DoesNotContain(objComision.CMN_ID, new clsComision { EMP_ID = 1, PER_ID = 1 }.funSelect().Select(x => x.CMN_ID));

            Assert.Equal(new[] { 1, 2 }, new clsComision { MAR_ID = 1 }.funSelectProductosMarca());
            Assert.Equal(new[] { 3 }, new clsComision { TER_ID = 2 }.funSelectProductosProveedor());
            // A plan with flag 0 appears among the plans that cover all products.
            Assert.Contains(objComision.CMN_ID, objComision.funSelectComTodosProductos());
        }

        [Fact]
        public void rangos_de_un_plan()
        {
            clsComision objComision = funNuevo(DateTime.Today, 0);
            funRango(objComision.CMN_ID, 0m, 10m, "PORCENTAJE", 1m);
            funRango(objComision.CMN_ID, 10.01m, 1000m, "PORCENTAJE", 5m);

            // Ranges come back ordered by their lower bound, so index 1 below is the 10.01 to 1000
            // range.
            var lstRangos = new clsRango { EMP_ID = 1, CMN_ID = objComision.CMN_ID }.funSelect();
            Assert.Equal(new[] { 0m, 10.01m }, lstRangos.Select(x => x.RNG_MONTO_DESDE));
            clsRango objRango = lstRangos[1];
            objRango.RNG_MONTO_COMISION = 6m;
            objRango.RNG_TIPO = "VALOR";
            Assert.Equal(1, objRango.funUpdate());
            objRango = new clsRango { EMP_ID = 1, CMN_ID = objComision.CMN_ID }.funSelect()[1];
            Assert.Equal(6m, objRango.RNG_MONTO_COMISION);
            Assert.Equal("VALOR", objRango.RNG_TIPO);
        }

        [Fact]
        public void productos_elegidos_de_un_plan()
        {
            clsComision objComision = funNuevo(DateTime.Today, 1);
            // HRD_ID carries the plan id. The procedure name passed to each call picks the
            // commission or the agreement variant.
            clsComercialProducto objProducto = new clsComercialProducto { CPR_EMP_ID = 1, HRD_ID = objComision.CMN_ID, PRD_ID = 4, CPR_USUARIO_CREA = "test" };
            objProducto.CPR_ID = objProducto.funInsert("INSERT_PRODUCTO_COMISION");

            Assert.Equal(1, objProducto.funExisteProducto("EXISTE_PRODUCTO_COMISION"));
            Assert.Equal("AMOXICILINA 500MG", Assert.Single(objProducto.funSelectProductos("SELECT_PRODUCTOS_COMISION")).PRD_NOMBRE);
            Assert.Contains(4, objComision.funSelectComProductosVigentes());
            // A plan with flag 1 is left out of the all-products list.
            Assert.DoesNotContain(objComision.CMN_ID, objComision.funSelectComTodosProductos());

            objProducto.CPR_ESTADO = 0;
            // The agreement state procedure touches no commission product row and returns 0. The
            // commission one updates it and returns 1.
            Assert.Equal(0, objProducto.funUpdate("UPDATE_ESTADO_CONVENIO"));
            Assert.Equal(1, objProducto.funUpdate("UPDATE_ESTADO_COMISION"));
            Assert.Empty(objProducto.funSelectProductos("SELECT_PRODUCTOS_COMISION"));
        }

        [Fact]
        public void calcular_las_comisiones_de_los_planes_vencidos()
        {
            clsComision objMarca = funNuevo(new DateTime(2026, 11, 1), 0);
            funRango(objMarca.CMN_ID, 0m, 10m, "PORCENTAJE", 1m);
            funRango(objMarca.CMN_ID, 10.01m, 1000m, "PORCENTAJE", 5m);
            clsComision objElegidos = funNuevo(new DateTime(2026, 11, 1), 1);
            new clsComercialProducto { CPR_EMP_ID = 1, HRD_ID = objElegidos.CMN_ID, PRD_ID = 2, CPR_USUARIO_CREA = "test" }.funInsert("INSERT_PRODUCTO_COMISION");
            funRango(objElegidos.CMN_ID, 0m, 1000m, "VALOR", 2m);
            clsComision objNoVencido = funNuevo(DateTime.Today, 0);
            funRango(objNoVencido.CMN_ID, 0m, 1000m, "PORCENTAJE", 5m);

            // The two plans that started in the past are processed here. The plan starting today
            // must stay untouched, as the next checks show.
            Assert.Equal(5, objMarca.funUpdateCalculoComision());

            Assert.Single(objMarca.funSelectFechaProceso());
            Assert.Empty(objNoVencido.funSelectFechaProceso());
            // After processing, the corte date has moved one period past the original
            // effective-date-plus-one-month.
            Assert.Equal(new DateTime(2027, 1, 1), new clsComision { EMP_ID = 1, CMN_ID = objMarca.CMN_ID }.funSelectById().CMN_FECHA_CORTE);

            // November's GENFAR sales are 15.00 (the December sale is left out): the second range, 5 %
            var lstTotal = new clsReporteComision { EMP_ID = 1, CMN_ID = objMarca.CMN_ID, CCT_FECHA_PROCESO = DateTime.Today }.funReporteTotal();
            // The 3.50 sale would fall in the 1 % range on its own, yet it earns 5 %: 3.50 × 0.05
            // = 0.175 and 11.50 × 0.05 = 0.575. So the range is chosen from the plan total of
            // 15.00 and then applied to each line.
            Assert.Equal(new[] { "IBUPROFENO 400MG", "PARACETAMOL 500MG" }, lstTotal.Select(x => x.PRD_DESCRIPCION));
            Assert.Equal(new[] { 3.50m, 11.50m }, lstTotal.Select(x => x.DCT_MONTO_VENTAS));
            Assert.Equal(new[] { 0.175m, 0.575m }, lstTotal.Select(x => x.DCT_MONTO_COMISION));
            Assert.Equal("DISTRIBUIDORA FARMACEUTICA S.A.", lstTotal[0].TER_DESCRIPCION);

            var lstElegidos = new clsReporteComision { EMP_ID = 1, CMN_ID = objElegidos.CMN_ID, CCT_FECHA_PROCESO = DateTime.Today, MAR_ID = 1, PROV_TER_ID = 1 }.funReporteDetallado();
            clsReporteComision objLinea = Assert.Single(lstElegidos);
            // The VALOR range pays a fixed 2 on 3.50 of sales of the single chosen product, not a
            // percentage.
            Assert.Equal(3.50m, objLinea.DCT_MONTO_VENTAS);
            Assert.Equal(2m, objLinea.DCT_MONTO_COMISION);
            Assert.Equal("GENFAR", objLinea.MAR_NOMBRE);
            // Filtering the detailed report on another brand leaves no rows.
            Assert.Empty(new clsReporteComision { EMP_ID = 1, CMN_ID = objElegidos.CMN_ID, CCT_FECHA_PROCESO = DateTime.Today, MAR_ID = 2 }.funReporteDetallado());
        }
    }
}
