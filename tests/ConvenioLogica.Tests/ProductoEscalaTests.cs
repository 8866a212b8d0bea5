/*
 * Exercises quantity-discount tiers of clsProductoEscala. Each tier hangs off a promotion that
 * funPromocion creates fresh for each test, so tests do not see each other's tiers. A tier is
 * inserted either through funInsertSap or through funInsertCodigo. Every write takes an optional
 * SqlTransaction, and null makes it run alone. The tests cover inserting, editing and deleting
 * tiers, disabling all tiers of one promotion, rolling back and committing a caller's transaction,
 * and the product searches.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using ConvenioLogica;
using Datos;
using Xunit;

namespace ConvenioLogica.Tests
{
    public class ProductoEscalaTests
    {
        /// <summary>
        /// Returns the new promotion's ID from funInsert. The promotion is active, with a 30-day
        /// window starting today.
        /// </summary>
        private static int funPromocion()
        {
            return new clsPromocion { PRM_EMP_ID = 1, PRM_ESTADO = 1, TPO_ID = 1, PRM_DESCRIPCION = "PROMO ESCALAS", PRM_FECHA_INICIO = DateTime.Today, PRM_FECHA_FIN = DateTime.Today.AddDays(30) }.funInsert();
        }

        private static clsProductoEscala funEscala(int intPromocion, int intDesde, int intHasta, decimal decDescuento)
        {
            return new clsProductoEscala { EPR_EMP_ID = 1, PRM_ID = intPromocion, CODIGO_SAP = "SAP-1002", PRD_CODIGO = "P0003", EPR_CANT_DESDE = intDesde, EPR_CANT_HASTA = intHasta, EPR_PORCENTAJE_DSCTO = decDescuento, EPR_USUARIO_CREA = "test" };
        }

        [Fact]
        public void guardar_editar_y_eliminar_escalas()
        {
            int intPromocion = funPromocion();
            clsProductoEscala objEscala = funEscala(intPromocion, 1, 9, 5m);
            // The returned EPR_ID is kept on the object so that the later update and delete target
            // this exact row.
            objEscala.EPR_ID = objEscala.funInsertSap(null);
            clsProductoEscala objOtra = funEscala(intPromocion, 10, 99, 10m);
            objOtra.EPR_ID = objOtra.funInsertCodigo(null);

            var dtbEscalas = clsProductoEscala.funSelectProductosEscalas(intPromocion, null);
            Assert.Equal(new[] { "IBUPROFENO 400MG", "VITAMINA C 1G" }, dtbEscalas.Rows.Cast<System.Data.DataRow>().Select(x => (string)x["PRODUCTO"]));
            // The second argument filters by product name, and "VITAMINA" leaves only one of the
            // two rows.
            Assert.Equal(1, clsProductoEscala.funSelectProductosEscalas(intPromocion, "VITAMINA").Rows.Count);

            objEscala.EPR_CANT_HASTA = 4;
            objEscala.EPR_PORCENTAJE_DSCTO = 7.5m;
            // Each tier is updated with the method that matches how it was inserted: funUpdate for
            // the SAP tier, funUpdateCodigo for the code tier.
            Assert.Equal(1, objEscala.funUpdate(null));
            objOtra.EPR_CANT_DESDE = 5;
            Assert.Equal(1, objOtra.funUpdateCodigo(null));
            // The second argument picks one product's tier. Judging by the values read back, 2
            // gives the tier inserted by SAP code and 3 the tier inserted by product code.
            var dtbProducto = clsProductoEscala.funSelectProductosPromo(intPromocion, 2);
            Assert.Equal(4, dtbProducto.Rows[0]["EPR_CANT_HASTA"]);
            Assert.Equal(7.5m, dtbProducto.Rows[0]["EPR_PORCENTAJE_DSCTO"]);
            Assert.Equal(5, clsProductoEscala.funSelectProductosPromo(intPromocion, 3).Rows[0]["EPR_CANT_DESDE"]);

            Assert.Equal(1, objEscala.funEliminarEscala(null));
            // Once funEliminarEscala has run, the product's tier no longer comes back.
            Assert.Equal(0, clsProductoEscala.funSelectProductosPromo(intPromocion, 2).Rows.Count);
        }

        [Fact]
        public void reemplazar_deshabilita_solo_las_escalas_de_su_promocion()
        {
            int intPromocion = funPromocion();
            int intOtra = funPromocion();
            funEscala(intPromocion, 1, 9, 5m).funInsertSap(null);
            funEscala(intPromocion, 1, 9, 5m).funInsertCodigo(null);
            funEscala(intOtra, 1, 9, 5m).funInsertSap(null);

            Assert.Equal(2, new clsProductoEscala { PRM_ID = intPromocion, EPR_USUARIO_CREA = "test" }.funDeshabilitarTodo(null));

            Assert.Equal(0, clsProductoEscala.funSelectProductosEscalas(intPromocion, null).Rows.Count);
            Assert.Equal(1, clsProductoEscala.funSelectProductosEscalas(intOtra, null).Rows.Count);
        }

        [Fact]
        public void escalas_dentro_de_la_transaccion_del_llamador()
        {
            int intPromocion = funPromocion();
            // An open connection and its transaction are passed in, so both inserts join the
            // caller's unit of work instead of committing alone.
            using (SqlConnection objConexion = new SqlConnection(Constantes.BDD_PUNTO_VENTA))
            {
                objConexion.Open();
                using (SqlTransaction tran = objConexion.BeginTransaction())
                {
                    funEscala(intPromocion, 1, 9, 5m).funInsertSap(tran);
                    funEscala(intPromocion, 10, 99, 8m).funInsertCodigo(tran);
                    // Rolling back undoes both inserts. The following read passes null, so it runs
                    // outside the transaction and sees nothing.
                    tran.Rollback();
                }
                Assert.Equal(0, clsProductoEscala.funSelectProductosEscalas(intPromocion, null).Rows.Count);

                using (SqlTransaction tran = objConexion.BeginTransaction())
                {
                    funEscala(intPromocion, 1, 9, 5m).funInsertSap(tran);
                    funEscala(intPromocion, 10, 99, 8m).funInsertCodigo(tran);
                    // After the commit, both tiers stay and are visible to the outside read.
                    tran.Commit();
                }
                Assert.Equal(2, clsProductoEscala.funSelectProductosEscalas(intPromocion, null).Rows.Count);
            }
        }

        [Fact]
        public void buscar_productos_de_marca_y_por_codigo_o_nombre()
        {
            // Only the behaviour is checked here. With third argument 1, "FARMACIA" gives two
            // products. With 2, it gives none, while "CONSUMO" gives one. Changing the first two
            // arguments changes the count under "FARMACIA".
            var dtbMarca = clsProductoEscala.funSelectProductos(1, 0, 1, "FARMACIA");
            Assert.Equal(new[] { "IBUPROFENO 400MG", "PARACETAMOL 500MG" }, dtbMarca.Rows.Cast<System.Data.DataRow>().Select(x => (string)x["PRODUCTO"]));
            Assert.Equal(0, clsProductoEscala.funSelectProductos(1, 0, 2, "FARMACIA").Rows.Count);
            Assert.Equal(1, clsProductoEscala.funSelectProductos(1, 0, 2, "CONSUMO").Rows.Count);
            Assert.Equal(1, clsProductoEscala.funSelectProductos(2, 1, 1, "FARMACIA").Rows.Count);
            Assert.Equal(2, clsProductoEscala.funSelectProductos(2, 0, 1, "FARMACIA").Rows.Count);

            // The statement name decides whether the text is matched against the product code or
            // the product name. "500MG" matches two products, returned with P0004 first.
            Assert.Equal("AMOXICILINA 500MG", Assert.Single(clsProductoEscala.funSelectProductosLike("P0004", "SELECT_PRODUCTO_CODIGO")).PRODUCTO);
            Assert.Equal(new[] { "P0004", "P0001" }, clsProductoEscala.funSelectProductosLike("500MG", "SELECT_PRODUCTO_NOMBRE").Select(x => x.PRD_CODIGO));
        }
    }
}
