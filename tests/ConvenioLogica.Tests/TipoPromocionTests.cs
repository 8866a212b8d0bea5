/*
 * Checks that clsTipoPromocion.funSelect returns only company 1's promotion types, ordered by
 * code, including an inactive type whose TPO_ESTADO is 0.
 */
using System.Linq;
using ConvenioLogica;
using Xunit;

namespace ConvenioLogica.Tests
{
    public class TipoPromocionTests
    {
        [Fact]
        public void funSelect_devuelve_solo_los_tipos_de_la_empresa()
        {
            var lstTipos = new clsTipoPromocion { TPO_EMP_ID = 1 }.funSelect();

            Assert.Equal(new[] { "DSC", "MRC", "PRE" }, lstTipos.Select(x => x.TPO_CODIGO));
            Assert.Equal("DESCUENTO POR MARCA", lstTipos[1].TPO_DESCRIPCION);
            Assert.Equal(0, lstTipos[2].TPO_ESTADO);
        }
    }
}
