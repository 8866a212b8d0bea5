/*
 * Integration tests for clsConvenio and the records linked to it: beneficiary saldos (clsSaldo),
 * agreement products with discounts (clsComercialProducto) and sales reports (clsReporteConvenio).
 * Most tests create a new agreement with funNuevo, while the listing, reset and report tests use
 * agreement 1, which the database already holds together with its saldos and sales. The monthly
 * cupo is expected to be the sum of the cupos of the active saldos, so the saldo tests check it
 * after every state change.
 */
using System;
using System.Linq;
using ConvenioLogica;
using Xunit;

namespace ConvenioLogica.Tests
{
    public class ConvenioTests
    {
        /// <summary>
        /// Only the company and the corte date vary. Tercero 5, agreement type 1, a 70/30 split and
        /// broker 2 are fixed.
        /// </summary>
        private static clsConvenio funNuevo(int intEmpresa, DateTime datCorte)
        {
            clsConvenio objConvenio = new clsConvenio
            {
                EMP_ID = intEmpresa, TER_ID = 5, TCO_ID = 1, PTJE_EMP = 70m, PTJE_BEN = 30m, CNV_PLAZO_DIAS = 15, CNV_FECHA_INI = new DateTime(2027, 1, 1),
                CNV_FECHA_FIN = new DateTime(2027, 12, 31), CNV_USUARIO_CREA = "test", CNV_DESCRIPCION = "CONVENIO PRUEBA", CNV_ESTADO = 1,
                CNV_FECHA_CORTE = datCorte, BRK_ID = 2, CNV_TIPO_CXC = "MENSUAL"
            };
            objConvenio.CNV_ID = objConvenio.funInsert();
            return objConvenio;
        }

        [Fact]
        public void crear_editar_y_eliminar_un_convenio()
        {
            clsConvenio objConvenio = funNuevo(1, new DateTime(2027, 1, 31));
            // The id must be above 1 because agreement 1 already exists.
            Assert.True(objConvenio.CNV_ID > 1);

            objConvenio.CNV_DESCRIPCION = "CONVENIO EDITADO";
            objConvenio.PTJE_EMP = 60m;
            Assert.Equal(1, objConvenio.funUpdate());
            // All five filters are left null except the last. The edited row is then picked out by
            // its id.
            clsConvenio objLeido = objConvenio.funSelectConvenios(null, null, null, null, 5).Single(x => x.CNV_ID == objConvenio.CNV_ID);
            Assert.Equal("CONVENIO EDITADO", objLeido.CNV_DESCRIPCION);
            Assert.Equal(60m, objLeido.PTJE_EMP);
            Assert.Equal("MEDIBROKER", objLeido.BRK_NOMBRE);

            new clsSaldo { EMP_ID = 1, CNV_ID = objConvenio.CNV_ID, TER_ID = 6, SCN_CUPO = 40m, SCN_ESTADO = 1, SCN_USUARIO_CREA = "test" }.funInsert();
            Assert.Equal(1, objConvenio.funUpdateEstadoCarga());

            // The new agreement has no history, and agreement 1 has 3 entries. Deleting agreement
            // 1 is expected to affect no row, while the new agreement is deleted and drops out of
            // the list.
            Assert.Equal(0, objConvenio.funSelectHistoryConvenio(objConvenio.CNV_ID));
            Assert.Equal(3, objConvenio.funSelectHistoryConvenio(1));
            Assert.Equal(0, objConvenio.funDelete(1));
            Assert.Equal(1, objConvenio.funDelete(objConvenio.CNV_ID));
            Assert.DoesNotContain(objConvenio.CNV_ID, objConvenio.funSelectConvenios(null, null, null, null, null).Select(x => x.CNV_ID));
        }

        [Fact]
        public void listar_convenios_con_filtros_y_sus_saldos()
        {
            clsConvenio objNuevo = funNuevo(1, DateTime.Today.AddDays(20));
            clsConvenio objConsulta = new clsConvenio { EMP_ID = 1, TER_ID = 6 };

            var lstTodos = objConsulta.funSelectConvenios(null, null, null, null, null);
            clsConvenio objPrimero = lstTodos.Single(x => x.CNV_ID == 1);
            // Agreement 1 has two saldos whose cupos add up to 250.
            Assert.Equal(2, objPrimero.CNV_COUNT_SALDO);
            Assert.Equal(250m, objPrimero.CNV_SUM_CUPO);
            Assert.Equal("1790033003001", objPrimero.TER_IDENT);
            Assert.Contains(objNuevo.CNV_ID, lstTodos.Select(x => x.CNV_ID));

            // A date range and state 1 still list agreement 1 but not the agreement created here.
            // State 0 and a fourth filter of 1 both exclude agreement 1.
            var lst2026 = objConsulta.funSelectConvenios(new DateTime(2026, 6, 1), new DateTime(2026, 6, 30), 1, null, null);
            Assert.Contains(1, lst2026.Select(x => x.CNV_ID));
            Assert.DoesNotContain(objNuevo.CNV_ID, lst2026.Select(x => x.CNV_ID));
            Assert.DoesNotContain(1, objConsulta.funSelectConvenios(null, null, 0, null, null).Select(x => x.CNV_ID));
            Assert.DoesNotContain(1, objConsulta.funSelectConvenios(null, null, null, 1, null).Select(x => x.CNV_ID));

            Assert.Equal(new[] { 1 }, objConsulta.funSelectConveniosCliente().Select(x => x.CNV_ID));
            var lstPendientes = objConsulta.funSelectPendientes().Select(x => x.CNV_ID).ToList();
            // Agreement 1 is pending and the new agreement, whose corte is 20 days away, is not.
            Assert.Contains(1, lstPendientes);
            Assert.DoesNotContain(objNuevo.CNV_ID, lstPendientes);
            Assert.Equal("CORPORACION ANDINA S.A.", Assert.Single(objConsulta.funSelectConveniosTerceroActivos()).CNV_DESCRIPCION);
        }

        [Fact]
        public void saldos_de_los_beneficiarios()
        {
            // The agreement is made for company 3 so that its saldos and cupo sums stay apart from
            // company 1's data.
            clsConvenio objConvenio = funNuevo(3, new DateTime(2027, 1, 31));
            clsSaldo objSaldo = new clsSaldo { EMP_ID = 3, CNV_ID = objConvenio.CNV_ID, TER_ID = 6, SCN_CUPO = 50m, SCN_ESTADO = 1, SCN_USUARIO_CREA = "test" };
            objSaldo.SCN_ID = objSaldo.funInsert();
            new clsSaldo { EMP_ID = 3, CNV_ID = objConvenio.CNV_ID, TER_ID = 7, SCN_CUPO = 80m, SCN_ESTADO = 1, SCN_USUARIO_CREA = "test" }.funInsert();

            Assert.Equal(new[] { 50m, 80m }, objSaldo.funSelectSaldos().Select(x => x.SCN_SALDO));
            Assert.Equal("1712345678", objSaldo.funSelectSaldo().TER_IDENT);
            // The cupos add up: 50 + 80 = 130.
            Assert.Equal(130m, objConvenio.funSelectCupoMensual());

            objSaldo.SCN_ESTADO = 0;
            objSaldo.SCN_CUPO = 55m;
            objSaldo.SCN_USUARIO_MODIFICA = "test";
            // Deactivating the first saldo takes its cupo out of the sum, leaving only the 80.
            Assert.Equal(1, objSaldo.funUpdateEstado());
            Assert.Equal(80m, objConvenio.funSelectCupoMensual());

            objSaldo.SCN_CUPO = 90m;
            objSaldo.SCN_ESTADO = 1;
            Assert.Equal(1, objSaldo.funUpdateSaldo());
            Assert.Equal(new[] { 90m, 80m }, objSaldo.funSelectSaldos().Select(x => x.SCN_CUPO));
            // Reactivating it with a cupo of 90 gives 90 + 80 = 170. funUpdateSaldos then touches
            // both beneficiaries.
            Assert.Equal(170m, objConvenio.funSelectCupoMensual());
            Assert.Equal(2, objConvenio.funUpdateSaldos(objConvenio.CNV_ID, "test"));
        }

        [Fact]
        public void reiniciar_devuelve_cada_saldo_a_su_cupo()
        {
            clsConvenio objConvenio = new clsConvenio { EMP_ID = 1, CNV_ID = 1, CNV_USUARIO_MODIFICA = "test" };
            // Before the reset, beneficiary 6 of agreement 1 has a saldo below its cupo.
            Assert.Equal(84.50m, new clsSaldo { EMP_ID = 1, CNV_ID = 1, TER_ID = 6 }.funSelectSaldo().SCN_SALDO);

            Assert.True(objConvenio.funResetSaldosConvenio());

            var lstSaldos = new clsSaldo { EMP_ID = 1, CNV_ID = 1 }.funSelectSaldos();
            // After the reset, every saldo equals its cupo.
            Assert.All(lstSaldos, x => Assert.Equal(x.SCN_CUPO, x.SCN_SALDO));
            Assert.All(lstSaldos, x => Assert.NotEqual("", x.SCN_FECHA_PROCESO));
            // The same agreement id under company 2 matches nothing, so the reset returns false.
            Assert.False(new clsConvenio { EMP_ID = 2, CNV_ID = 1 }.funResetSaldosConvenio());
        }

        [Fact]
        public void productos_de_un_convenio_con_su_descuento()
        {
            clsConvenio objConvenio = funNuevo(1, new DateTime(2027, 1, 31));
            clsComercialProducto objProducto = new clsComercialProducto { CPR_EMP_ID = 1, HRD_ID = objConvenio.CNV_ID, PRD_ID = 2, CPR_PORCENTAJE_DSCTO = 10m, CPR_USUARIO_CREA = "test" };
            // The product is not in the agreement before the insert. Afterwards it exists as an
            // agreement product but not as a commission product.
            Assert.Equal(0, objProducto.funExisteProducto("EXISTE_PRODUCTO_CONVENIO"));
            objProducto.CPR_ID = objProducto.funInsert("INSERT_PRODUCTO_CONVENIO");
            Assert.Equal(1, objProducto.funExisteProducto("EXISTE_PRODUCTO_CONVENIO"));
            Assert.Equal(0, objProducto.funExisteProducto("EXISTE_PRODUCTO_COMISION"));

            objProducto.CPR_PORCENTAJE_DSCTO = 12.5m;
            objProducto.CPR_USUARIO_MODIFICA = "test";
            // funUpdatePorcenjateDscto stores the new 12.5 % discount, and HRD_ID comes back as
            // the agreement id.
            Assert.Equal(1, objProducto.funUpdatePorcenjateDscto());
            clsComercialProducto objLeido = Assert.Single(objProducto.funSelectProductos("SELECT_PRODUCTOS_CONVENIO"));
            Assert.Equal("IBUPROFENO 400MG", objLeido.PRD_NOMBRE);
            Assert.Equal(12.5m, objLeido.CPR_PORCENTAJE_DSCTO);
            Assert.Equal(objConvenio.CNV_ID, objLeido.HRD_ID);

            objProducto.CPR_ESTADO = 0;
            // With state 0 the product disappears from the agreement's product list.
            Assert.Equal(1, objProducto.funUpdate("UPDATE_ESTADO_CONVENIO"));
            Assert.Empty(objProducto.funSelectProductos("SELECT_PRODUCTOS_CONVENIO"));

            new clsComercialProducto { CPR_EMP_ID = 1, HRD_ID = objConvenio.CNV_ID, PRD_ID = 3, CPR_USUARIO_CREA = "test" }.funInsert("INSERT_PRODUCTO_CONVENIO");
            // After a second product is added, funUpdateProductoConvenio affects one row and the
            // list is empty again.
            Assert.Equal(1, objConvenio.funUpdateProductoConvenio(objConvenio.CNV_ID, "test"));
            Assert.Empty(objProducto.funSelectProductos("SELECT_PRODUCTOS_CONVENIO"));
        }

        [Fact]
        public void reportes_de_ventas_del_convenio()
        {
            clsReporteConvenio objReporte = new clsReporteConvenio { CNV_ID = 1, FECHA_INI = new DateTime(2026, 11, 1), FECHA_FIN = new DateTime(2026, 11, 30), ESTADO = 1 };
            // The November report has two sales. Setting USUARIO narrows it to the single sale
            // made by that cashier.
            Assert.Equal(2, objReporte.funSelectReporte().Count);
            objReporte.USUARIO = "cajero1";
            clsReporteConvenio objVenta = Assert.Single(objReporte.funSelectReporte());
            Assert.Equal("AMOXICILINA 500MG", objVenta.PRODUCTO);
            // The sale is split 12.00 to the company and 3.00 to the beneficiary.
            Assert.Equal(12.00m, objVenta.MONTO_EMPRESA);
            Assert.Equal(3.00m, objVenta.MONTO_BEN);
            Assert.Equal("ANDRADE VERA LUIS", objVenta.BENEFICIARIO);

            var lstDiagnostico = objReporte.funSelectReporteDiagnostico();
            // Without ULTIMO, the diagnostics come back in code order.
            Assert.Equal(new[] { "J06.9", "M54.5" }, lstDiagnostico.Select(x => x.DIAG_CODIGO));
            Assert.Equal("AMOXICILINA", lstDiagnostico[0].PRINCIPIO);
            Assert.Equal("SEGUROS DEL PACIFICO", lstDiagnostico[0].BRK_NOMBRE);
            Assert.Equal("ANDRADE VERA PEDRO", lstDiagnostico[1].PACIENTE);
            Assert.Equal(0.25m, lstDiagnostico[1].PRECIO_UNITARIO);
            // With ULTIMO set, each range gives a single row: the later code when the range is
            // extended, the earlier code when the range is cut short.
            objReporte.ULTIMO = 1;
            objReporte.FECHA_FIN = new DateTime(2026, 12, 31);
            Assert.Equal("M54.5", Assert.Single(objReporte.funSelectReporteDiagnostico()).DIAG_CODIGO);
            objReporte.FECHA_FIN = new DateTime(2026, 11, 15);
            Assert.Equal("J06.9", Assert.Single(objReporte.funSelectReporteDiagnostico()).DIAG_CODIGO);
        }
    }
}
