-- prc_ptv_mantenimiento_tercero: clients, suppliers and sellers (clsPresupuesto.funSelectVendedores, on BDD_PUNTO_VENTA_WS).
DELIMITER $$
DROP PROCEDURE IF EXISTS prc_ptv_mantenimiento_tercero $$
CREATE PROCEDURE prc_ptv_mantenimiento_tercero(
  IN varSentencia VARCHAR(100)
)
BEGIN
  IF varSentencia = 'SELECT_VENDEDORES' THEN
    SELECT t.TER_ID, t.TER_RAZONSOCIAL FROM tercero t WHERE t.TER_TIPO = 'VENDEDOR' AND t.TER_ESTADO = 1 ORDER BY t.TER_RAZONSOCIAL;
  END IF;
END $$
DELIMITER ;
