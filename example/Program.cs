using System;
using ConvenioLogica;

// Prints the promotion types of a company (first argument, 1 by default) through clsTipoPromocion.
// The connection comes from the BDD_PUNTO_VENTA environment variable (see stubs/entorno.sh).
int intIdEmpresa = args.Length > 0 ? int.Parse(args[0]) : 1;
foreach (clsTipoPromocion objTipo in new clsTipoPromocion { TPO_EMP_ID = intIdEmpresa }.funSelect())
{
    Console.WriteLine($"{objTipo.TPO_ID}\t{objTipo.TPO_CODIGO}\t{objTipo.TPO_DESCRIPCION}\t{(objTipo.TPO_ESTADO == 1 ? "activo" : "inactivo")}");
}
