/*
 * Integration tests for clsPMP bonus promotions: quantity plus bonus units on a product unit,
 * valid between two dates. Dates are passed and read back as dd/MM/yyyy strings, so every expected
 * value is built with the same formatter relative to today. The tests cover creating and editing a
 * promotion, deactivating it and checking whether a product has an active one, finding promotions
 * whose dates overlap, and several lookup queries on data the database already holds.
 */
using System;
using System.Linq;
using ConvenioLogica;
using Xunit;

namespace ConvenioLogica.Tests
{
    public class PMPTests
    {
        /// <summary>
        /// The invariant culture keeps the slashes and digits the same on any machine, so comparing
        /// with read-back strings works.
        /// </summary>
        private static string funFecha(int intDias)
        {
            return DateTime.Today.AddDays(intDias).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each promotion gives 12 units plus 1 bonus unit for tercero 1. Its reposition date falls
        /// 10 days after its end.
        /// </summary>
        private static clsPMP funNueva(int intProductoUnidad, int intDesde, int intHasta)
        {
            clsPMP objPMP = new clsPMP
            {
                PMP_EMP_ID = 1, PMP_ESTADO = "1", PMP_USUARIO_CREA = "test", PRU_ID = intProductoUnidad, PMP_DESCRIPCION = "PMP PRUEBA", PMP_CANTIDAD = 12,
                PMP_BONIFICACION = 1, PMP_FECHA_INICIO = funFecha(intDesde), PMP_FECHA_FIN = funFecha(intHasta), PMP_FECHA_REPOSICION = funFecha(intHasta + 10),
                PMP_DIAS_CONTROL = 30, PMP_CANTIDAD_CONTROL = 4, TER_ID = 1
            };
            objPMP.PMP_ID = objPMP.funInsert();
            return objPMP;
        }

        [Fact]
        public void crear_y_mantener_una_promocion_pmp()
        {
            // The promotion starts yesterday and ends in 40 days, so its reposition date lands at
            // day 50.
            clsPMP objPMP = funNueva(3, -1, 40);
            Assert.True(objPMP.PMP_ID > 1);

            clsPMP objLeida = Assert.Single(clsPMP.funSelect(objPMP.PMP_ID));
            Assert.Equal(funFecha(-1), objLeida.PMP_FECHA_INICIO);
            Assert.Equal(funFecha(50), objLeida.PMP_FECHA_REPOSICION);
            Assert.Equal("DIFARMA", objLeida.TER_NOMBRE);
            Assert.Equal("IBUPROFENO 400MG", objLeida.PRD_NOMBRE);
            // The state is stored as "1" but read back as the text ACTIVO.
            Assert.Equal("ACTIVO", objLeida.PMP_ESTADO);

            objPMP.PMP_DESCRIPCION = "PMP EDITADA";
            objPMP.PMP_BONIFICACION = 2;
            objPMP.PMP_USUARIO_MODIFICA = "test";
            Assert.Equal(1, objPMP.funUpdate());
            objPMP.PMP_FECHA_FIN = funFecha(10);
            Assert.Equal(1, objPMP.funUpdateFechaFin());
            objLeida = Assert.Single(clsPMP.funSelect(objPMP.PMP_ID));
            Assert.Equal(2, objLeida.PMP_BONIFICACION);
            Assert.Equal(funFecha(10), objLeida.PMP_FECHA_FIN);
            // After the end date is cut to 10 days from now, the promotion is expected among those
            // listed by funSelectPMPCaducado.
            Assert.Contains(objPMP.PMP_ID, new clsPMP().funSelectPMPCaducado().Select(x => x.PMP_ID));

            // While active, product unit 3 validates with 1 and lists this promotion. Once the
            // state is 0, both checks come back empty.
            Assert.Equal(1, objPMP.funSelectValidaProductoPromocion(3));
            Assert.Equal(objPMP.PMP_ID, Assert.Single(clsPMP.funSelectProducto(3)).PMP_ID);
            objPMP.PMP_ESTADO = "0";
            Assert.Equal(1, objPMP.funUpdateEstado());
            Assert.Equal("NO ACTIVO", Assert.Single(clsPMP.funSelect(objPMP.PMP_ID)).PMP_ESTADO);
            Assert.Equal(0, objPMP.funSelectValidaProductoPromocion(3));
            Assert.Empty(clsPMP.funSelectProducto(3));

            funNueva(3, 0, 5);
            // The overload with a product unit and a user affects exactly one row: the new active
            // promotion for unit 3. No active promotion remains after it.
            Assert.Equal(1, objPMP.funUpdateEstado(3, "test"));
            Assert.Equal(0, objPMP.funSelectValidaProductoPromocion(3));
        }

        [Fact]
        public void duplicadas_solo_si_las_fechas_se_cruzan()
        {
            // Three promotions for unit 4 cover days 100–130, 120–150 and 131–160. Only the second
            // overlaps the first.
            clsPMP objPMP = funNueva(4, 100, 130);
            clsPMP objCruzada = funNueva(4, 120, 150);
            funNueva(4, 131, 160);

            clsPMP objConsulta = new clsPMP { PMP_EMP_ID = 1, PRU_ID = 4, PMP_ESTADO = "1", PMP_FECHA_INICIO = funFecha(100), PMP_FECHA_FIN = funFecha(130) };
            // The id passed in is excluded from the match, so the first promotion finds only the
            // overlapping one. Passing 0 finds both it and the first itself.
            clsPMP objDuplicada = Assert.Single(objConsulta.funSelectDuplicado(objPMP.PMP_ID));
            Assert.Equal(funFecha(120), objDuplicada.PMP_FECHA_INICIO);
            Assert.Equal(2, objConsulta.funSelectDuplicado(0).Count);
            // Days 161–170 overlap none of the three.
            Assert.Empty(new clsPMP { PMP_EMP_ID = 1, PRU_ID = 4, PMP_FECHA_INICIO = funFecha(161), PMP_FECHA_FIN = funFecha(170) }.funSelectDuplicado(0));
            Assert.Contains(objCruzada.PMP_ID, new clsPMP { PRU_ID = 4 }.funSelectFiltro().Select(x => x.PMP_ID));
        }

        [Fact]
        public void consultas_de_promociones_pmp()
        {
            var lstTodas = new clsPMP().funSelectFiltro();
            Assert.Contains(1, lstTodas.Select(x => x.PMP_ID));
            Assert.Equal(new[] { 1 }, new clsPMP { PMP_EMP_ID = 1, TER_ID = 2, PRU_ID = 5, PRD_ID = 3, PMP_ESTADO = "1" }.funSelectFiltro().Select(x => x.PMP_ID));
            // A tercero and product-unit pair with no promotion gives an empty list.
            Assert.Empty(new clsPMP { TER_ID = 1, PRU_ID = 5 }.funSelectFiltro());

            clsPMP objCliente = Assert.Single(new clsPMP().funSelecClientePMP(3));
            Assert.Equal(2, objCliente.PKA_CANTIDAD);
            Assert.Equal("PRODUCTO", objCliente.TPR_DESCRIPCION);
            // Promotion 1 has kardex rows under company 1 but not under company 2.
            Assert.True(new clsPMP { PMP_ID = 1, PMP_EMP_ID = 1 }.funSelectPromoKardex());
            Assert.False(new clsPMP { PMP_ID = 1, PMP_EMP_ID = 2 }.funSelectPromoKardex());

            Assert.Equal(new[] { 1, 2 }, clsPMP.funSelectTercero().Select(x => x.TER_ID));
            Assert.Equal(new[] { -1, 5 }, new clsPMP { TER_ID = 2, PMP_EMP_ID = 1 }.funSelectProductoProv().Select(x => x.PRU_ID));
            Assert.Equal("VITAMINA C 10 + 2", Assert.Single(new clsPMP().funSelectPMP(1, 1)).PMP_DESCRIPCION);
            Assert.Equal(1, new clsPMP { PRD_ID = 1, PMP_EMP_ID = 1 }.funSelectProdUnidad());
            Assert.Equal(2, new clsPMP { PRD_ID = 1, PMP_EMP_ID = 1 }.funSelectProdUnid());
            // The same product gives 2 for company 1 and 1 for company 2 through
            // funSelectProdUnid.
            Assert.Equal(1, new clsPMP { PRD_ID = 1, PMP_EMP_ID = 2 }.funSelectProdUnid());
            Assert.Equal(4, new clsPMP().funSelectProductoUnidadBySAP(50, "SAP-1002"));
            // The same SAP code gives unit 4 with the first number and 0 with the second.
            Assert.Equal(0, new clsPMP().funSelectProductoUnidadBySAP(20, "SAP-1002"));
        }
    }
}
