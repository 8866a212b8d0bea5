/*
 * Exercises clsPresupuesto against the database. It checks the vendor list, inserts a budget for
 * vendor 8, and reads its per-day sales chart. It then widens the budget, rereads it, and adds a
 * second overlapping budget. Each assertion depends on rows written earlier in the same test, so
 * the steps must keep their order.
 */
using System;
using System.Linq;
using ConvenioLogica;
using Xunit;

namespace ConvenioLogica.Tests
{
    public class PresupuestoTests
    {
        [Fact]
        public void presupuesto_de_un_vendedor_y_sus_ventas_por_dia()
        {
            // The vendor list is expected to start with a 0 entry, the same leading 0 that
            // funSelectCombo returns below.
            Assert.Equal(new[] { 0, 8, 9 }, new clsPresupuesto().funSelectVendedores().Select(x => x.PRT_ID));

            clsPresupuesto objPresupuesto = new clsPresupuesto { EMP_ID = 1, TER_ID = 8, PRT_FECHA_INI = new DateTime(2026, 11, 1), PRT_FECHA_FIN = new DateTime(2026, 11, 15), PRT_PERIODO = "2026-11", PRT_MONTO = 500m, PRT_USUARIO = "test" };
            objPresupuesto.PRT_ID = objPresupuesto.funInsert();
            Assert.True(objPresupuesto.PRT_ID > 0);
            Assert.Equal(new[] { 2.00m + 4.50m }, objPresupuesto.funSelectGrafico().Select(x => x.PRT_MONTO));

            objPresupuesto.PRT_FECHA_FIN = new DateTime(2026, 11, 30);
            objPresupuesto.PRT_MONTO = 800m;
            // funUpdate returns the number of rows it changed, which is 1 for this single budget.
            Assert.Equal(1, objPresupuesto.funUpdate());
            clsPresupuesto objLeido = new clsPresupuesto { EMP_ID = 1, PRT_ID = objPresupuesto.PRT_ID }.funSelect();
            Assert.Equal(800m, objLeido.PRT_MONTO);
            Assert.Equal(8, objLeido.TER_ID);
            Assert.Equal("2026-11", objLeido.PRT_PERIODO);

            var lstDias = objPresupuesto.funSelectGrafico();
            // Each chart entry carries its day as dd/MM/yyyy text in PRT_DESCRIPCION and that
            // day's total in PRT_MONTO.
            Assert.Equal(new[] { "05/11/2026", "18/11/2026", "20/11/2026" }, lstDias.Select(x => x.PRT_DESCRIPCION));
            Assert.Equal(new[] { 6.50m, 12.50m, 0.50m }, lstDias.Select(x => x.PRT_MONTO));
            clsPresupuesto objSegundo = new clsPresupuesto { EMP_ID = 1, TER_ID = 8, PRT_FECHA_INI = new DateTime(2026, 11, 15), PRT_FECHA_FIN = new DateTime(2026, 11, 30), PRT_PERIODO = "2026-11", PRT_MONTO = 300m, PRT_USUARIO = "test" };
            objSegundo.PRT_ID = objSegundo.funInsert();
            // Charting by vendor and period without a PRT_ID gives the same totals, so the
            // overlapping second budget does not count the sales twice.
            Assert.Equal(new[] { 6.50m, 12.50m, 0.50m }, new clsPresupuesto { EMP_ID = 1, TER_ID = 8, PRT_PERIODO = "2026-11" }.funSelectGrafico().Select(x => x.PRT_MONTO));
            // The combo list is sorted here because its own order is not part of the check. Vendor
            // 9 gets only the 0 entry.
            Assert.Equal(new[] { 0, objPresupuesto.PRT_ID, objSegundo.PRT_ID }, new clsPresupuesto { EMP_ID = 1, TER_ID = 8 }.funSelectCombo().Select(x => x.PRT_ID).OrderBy(x => x));
            Assert.Equal(new[] { 0 }, new clsPresupuesto { EMP_ID = 1, TER_ID = 9 }.funSelectCombo().Select(x => x.PRT_ID));
        }
    }
}
