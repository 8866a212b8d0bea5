/*
 * Integration tests for clsCombo that run against the shared test database. Each test first
 * creates a combo product, then reads, edits, lists and stocks it, and asserts the values the
 * stored procedures return. Component lines move units between an inventory lot and the combo, and
 * the tests follow the lot's existence count through every step. Several assertions rely on rows
 * the database already holds, such as lots B100 and B101 of product unit 5.
 */
using System;
using System.Linq;
using ConvenioLogica;
using Xunit;

namespace ConvenioLogica.Tests
{
    public class ComboTests
    {
        /// <summary>
        /// Every combo gets the same catalogue ids and a lot named after the bar code, so tests
        /// tell their combos apart only by the code they pass in.
        /// </summary>
        private static clsCombo funNuevo(string strCodigoBarras)
        {
            clsCombo objCombo = new clsCombo
            {
                EMP_ID = 1, CAT_ID = 1, MAR_ID = 3, PRD_DESCRIPCION = "COMBO " + strCodigoBarras, PRD_CODIGO_BARRAS = strCodigoBarras,
                PRD_IVA = 1, PRD_LOTES = 1, PRD_TIPO_PERCHA = "A", PRD_TIPO_BANDEJA = "B", PRD_ESTADO = 1, PRD_TIPO_DEDUCIBLE = "SALUD",
                COMBO_CANT = 5, PPC_PVP = 3.50m, BOD_ID = 1, PRD_FECHA_ELABORACION = new DateTime(2026, 12, 1),
                PRD_FECHA_VENCIMIENTO = new DateTime(2027, 6, 30), DET_INV_LOTE = "CL-" + strCodigoBarras, PRD_USUARIO_CREA = "test", PVP_DESC = "1.25"
            };
            // The id returned by funInsert(1) is kept in PRD_ID; funSelectById, funUpdate, the
            // detail queries and the stock checks below all need it to find the new row.
            objCombo.PRD_ID = objCombo.funInsert(1);
            return objCombo;
        }

        [Fact]
        public void crear_y_editar_un_combo()
        {
            clsCombo objCombo = funNuevo("9990001");
            Assert.True(objCombo.PRD_ID > 0);

            // The row is read through a fresh object that has only EMP_ID and PRD_ID set, so the
            // asserted values must come from the database and not from objCombo's own fields.
            clsCombo objLeido = new clsCombo { EMP_ID = 1, PRD_ID = objCombo.PRD_ID }.funSelectById();
            Assert.Equal("COMBO 9990001", objLeido.PRD_DESCRIPCION);
            Assert.Equal(5, objLeido.COMBO_CANT);
            Assert.Equal("CL-9990001", objLeido.DET_INV_LOTE);
            Assert.Equal(new DateTime(2027, 6, 30), objLeido.PRD_FECHA_VENCIMIENTO);
            Assert.Equal(3.50m, objLeido.PPC_PVP);
            // PVP_DESC is a string, so it is parsed with the invariant culture to compare 1.25
            // whatever decimal separator the machine uses.
            Assert.Equal(1.25m, decimal.Parse(objLeido.PVP_DESC, System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal(1, objLeido.BOD_ID);

            objCombo.PRD_DESCRIPCION = "COMBO EDITADO";
            objCombo.PPC_PVP = 4.00m;
            Assert.Equal(1, objCombo.funUpdate(1));
            objLeido = new clsCombo { EMP_ID = 1, PRD_ID = objCombo.PRD_ID }.funSelectById();
            Assert.Equal("COMBO EDITADO", objLeido.PRD_DESCRIPCION);
            Assert.Equal(4.00m, objLeido.PPC_PVP);
            objCombo.PPC_PVP = 9.99m;
            objCombo.DET_INV_LOTE = "KV-ZZ";
            // Mode 2 is expected to change nothing: it returns 0, and after reading back, neither
            // the 9.99 price nor the KV-ZZ lot appears. Mode 1 above did change the description
            // and the price.
            Assert.Equal(0, objCombo.funUpdate(2));
            objLeido = new clsCombo { EMP_ID = 1, PRD_ID = objCombo.PRD_ID }.funSelectById();
            Assert.Equal(4.00m, objLeido.PPC_PVP);
            Assert.Equal("CL-9990001", objLeido.DET_INV_LOTE);

            int intTipoCombo = new clsCombo().funSelectTipoProducto();
            // The combo type id from funSelectTipoProducto plus a later vencimiento cutoff should
            // list the new combo but not product 1.
            var lstCombos = new clsCombo { EMP_ID = 1, TPR_ID = intTipoCombo, PRD_FECHA_VENCIMIENTO = new DateTime(2027, 12, 31) }.funSelect();
            Assert.Contains(objCombo.PRD_ID, lstCombos.Select(x => x.PRD_ID));
            Assert.DoesNotContain(1, lstCombos.Select(x => x.PRD_ID));
            // With a cutoff earlier than the combo's vencimiento, the combo drops out of the list.
            Assert.DoesNotContain(objCombo.PRD_ID, new clsCombo { EMP_ID = 1, PRD_FECHA_VENCIMIENTO = new DateTime(2027, 1, 1) }.funSelect().Select(x => x.PRD_ID));

            Assert.True(objCombo.funVericarExistencia());
            objCombo.COMBO_CANT = 0;
            Assert.Equal(1, objCombo.funUpdateCantidadCombo());
            // funVericarExistencia was true while the stored quantity was 5, and it must turn
            // false once funUpdateCantidadCombo stores 0.
            Assert.False(objCombo.funVericarExistencia());
        }

        [Fact]
        public void codigo_de_barras_tomado_solo_por_otro_producto()
        {
            clsCombo objCombo = funNuevo("9990002");

            // A true result means another product already uses the code. The combo checked against
            // its own code gives false, while an id of 0 with that same code gives true.
            Assert.False(objCombo.funValidarCodigoBarras());
            Assert.True(new clsCombo { EMP_ID = 1, PRD_ID = 0, PRD_CODIGO_BARRAS = "9990002" }.funValidarCodigoBarras());
            Assert.True(new clsCombo { EMP_ID = 1, PRD_ID = objCombo.PRD_ID, PRD_CODIGO_BARRAS = "7861000100011" }.funValidarCodigoBarras());
            // A code that no product uses gives false.
            Assert.False(new clsCombo { EMP_ID = 1, PRD_ID = 0, PRD_CODIGO_BARRAS = "0000000" }.funValidarCodigoBarras());
        }

        [Fact]
        public void llenar_un_combo_desde_el_inventario()
        {
            clsCombo objCombo = funNuevo("9990003");
            clsCombo objPrecio = Assert.Single(new clsCombo().funSelectPrdCombo(5, 1, 1));
            Assert.Equal(5, objPrecio.PPC_ID);
            Assert.Equal(0.30m, decimal.Parse(objPrecio.PVP_DESC, System.Globalization.CultureInfo.InvariantCulture));
            Assert.Equal(new[] { 5 }, new clsCombo().funSelectProducto(3).Select(x => x.PPC_ID));

            // This describes one component line: 4 units of product unit 5 taken from lot B101 at
            // price row 5 into the new combo. DEI_ID 0 marks it as a new line.
            clsCombo objLinea = new clsCombo { EMP_ID = 1, BOD_ID = 1, PRU_ID = 5, PRD_ID = objCombo.PRD_ID, DET_INV_LOTE = "B101", PPC_ID = 5, DEI_ID = 0, COMBO_CANT = 4, PRD_USUARIO_CREA = "test" };
            Assert.Equal(new[] { "B100", "B101" }, objLinea.funSelectLotes().Select(x => x.DET_INV_LOTE));
            Assert.Equal(1, objLinea.funSearchBodega());
            // Lot B101 starts at 40 units, so taking 4 below must leave 36.
            Assert.Equal(40, objLinea.funVericarExistenciaProducto());

            Assert.True(objLinea.funInsertProductoEnCombo(1) > 0);
            Assert.Equal(36, objLinea.funVericarExistenciaProducto());
            Assert.Equal("B101", objLinea.funSearchLote());

            // The line just created comes back with quantity 4 and detail id 8. A third argument
            // of 5 still matches it, and 1 does not.
            clsCombo objDetalle = Assert.Single(clsCombo.funSelectDetalle(objCombo.PRD_ID, 5));
            Assert.Equal(4, objDetalle.COMBO_CANT);
            Assert.Equal(8, objDetalle.DEI_ID);
            Assert.Single(clsCombo.funSelectDetalle(objCombo.PRD_ID, 5, 5));
            Assert.Empty(clsCombo.funSelectDetalle(objCombo.PRD_ID, 5, 1));
            Assert.Single(clsCombo.funSelectDetalleSaldos(objCombo.PRD_ID, 5));
            Assert.Equal("VITAMINA C 1G", Assert.Single(new clsCombo().funSelectPrdCombo(objCombo.PRD_ID)).PRD_DESCRIPCION);

            // The detail id read back is copied in so that the update names the line created
            // above.
            objLinea.DEI_ID = objDetalle.DEI_ID;
            objLinea.COMBO_CANT = 30;
            Assert.Equal(1, objLinea.funUpdateDetalleInvCombo());
            Assert.Equal(30, objLinea.funVericarExistenciaProducto());
        }

        [Fact]
        public void tomar_rellenar_y_devolver_unidades_de_un_lote()
        {
            clsCombo objCombo = funNuevo("9990004");
            // The kardex check is false before any movement and true after the refill.
            Assert.False(objCombo.funVericarKardex());
            // The lot is L011 of product unit 3. Its existence moves like this: 10 at the start,
            // minus 3 gives 7, minus a refill of 2 gives 5, plus a return of 5 gives 10 again.
            clsCombo objLinea = new clsCombo { EMP_ID = 1, PRU_ID = 3, PRD_ID = objCombo.PRD_ID, DET_INV_LOTE = "L011", PPC_ID = 3, DEI_ID = 9, COMBO_CANT = 3, PRD_USUARIO_CREA = "test" };

            objLinea.funInsertProductoEnCombo(1);
            Assert.Equal(7, objLinea.funVericarExistenciaProducto());
            objLinea.COMBO_CANT = 2;
            objLinea.funRefilCombo();
            Assert.Equal(5, objLinea.funVericarExistenciaProducto());
            // The detail line adds the refill to the first take: 3 + 2 = 5, which is also the
            // quantity offered for return.
            Assert.Equal(5, Assert.Single(clsCombo.funSelectDetalle(objCombo.PRD_ID, 3)).COMBO_CANT);
            Assert.True(objCombo.funVericarKardex());
            Assert.Equal(5, Assert.Single(objLinea.funSelectLotesDevolucion()).COMBO_CANT);

            objLinea.COMBO_CANT = 5;
            objLinea.funDevolverProducto();
            Assert.Equal(10, objLinea.funVericarExistenciaProducto());
            Assert.Empty(objLinea.funSelectLotesDevolucion());
            Assert.Empty(clsCombo.funSelectDetalleSaldos(objCombo.PRD_ID, 3));
            // After all 5 units go back, no return lots or saldos remain, and the detail line
            // stays with quantity 0.
            Assert.Equal(0, Assert.Single(clsCombo.funSelectDetalle(objCombo.PRD_ID, 3)).COMBO_CANT);

            objLinea.COMBO_CANT = 11;
            // Asking for 11 units when only 10 exist must raise SqlException. The existence stays
            // at 10, so the failed insert leaves no partial change.
            Assert.Throws<System.Data.SqlClient.SqlException>(() => objLinea.funInsertProductoEnCombo(1));
            Assert.Equal(10, objLinea.funVericarExistenciaProducto());
        }
    }
}
