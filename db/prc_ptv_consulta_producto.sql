-- prc_ptv_consulta_producto: product look-ups (clsProducto.funSelectMedida).
DELIMITER $$
DROP PROCEDURE IF EXISTS prc_ptv_consulta_producto $$
CREATE PROCEDURE prc_ptv_consulta_producto(
  IN varSentencia VARCHAR(100),
  IN varValor VARCHAR(200),
  IN intIdProducto INT
)
BEGIN
  IF varSentencia = 'SELECT_MEDIDA_VENTA' THEN
    -- the sale units of the product that the company (distributor) in varValor has prices for
    SELECT u.PRU_ID, udm.UDM_DESCRIPCION, u.PRU_FACTOR
      FROM producto_unidad u
      JOIN unidad_medida udm ON udm.UDM_ID = u.PRU_UDM_ID
     WHERE u.PRU_PRD_ID = intIdProducto AND u.PRU_ESTADO = 1
       AND EXISTS (SELECT 1 FROM precio_lote pc WHERE pc.PPC_PRU_ID = u.PRU_ID AND pc.PPC_EMP_ID = varValor AND pc.PPC_ESTADO = 1)
     ORDER BY u.PRU_FACTOR;
  END IF;
END $$
DELIMITER ;
