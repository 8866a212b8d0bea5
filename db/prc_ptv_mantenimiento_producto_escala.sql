-- prc_ptv_mantenimiento_producto_escala: quantity scales of a promotion (clsProductoEscala).
-- clsProductoEscala.funSelectProductosLike passes its own sentencia; accepted: 'SELECT_PRODUCTO_CODIGO' (code starts
-- with varCodigo) and 'SELECT_PRODUCTO_NOMBRE' (name contains varCodigo).
DELIMITER $$
DROP PROCEDURE IF EXISTS prc_ptv_mantenimiento_producto_escala $$
CREATE PROCEDURE prc_ptv_mantenimiento_producto_escala(
  IN varSentencia VARCHAR(100),
  IN intIdEmp INT,
  IN intIdPromocion INT,
  IN varCodigoProveedor VARCHAR(30),
  IN intCantidadDesde INT,
  IN intCantidadHasta INT,
  IN decPorcentajeDscto DECIMAL(18,4),
  IN varUsuarioCrea VARCHAR(50),
  IN varCodigo VARCHAR(200),
  IN intId INT,
  IN inventario INT,
  IN intIdMarca INT,
  IN varTipoNegocio VARCHAR(20),
  IN varValor VARCHAR(200),
  IN intIdProducto INT
)
BEGIN
  IF varSentencia IN ('INSERT', 'INSERT_CODIGO') THEN
    INSERT INTO escala_producto (EPR_EMP_ID, EPR_PRM_ID, EPR_PRD_ID, EPR_CANT_DESDE, EPR_CANT_HASTA, EPR_PORCENTAJE_DSCTO, EPR_USUARIO_CREA)
    VALUES (intIdEmp, intIdPromocion,
            (SELECT pr.PRD_ID FROM producto pr
              WHERE IF(varSentencia = 'INSERT', pr.PRD_CODIGO_SAP = varCodigoProveedor, pr.PRD_CODIGO = varCodigo)),
            intCantidadDesde, intCantidadHasta, decPorcentajeDscto, varUsuarioCrea);
    SELECT LAST_INSERT_ID() AS EPR_ID;

  ELSEIF varSentencia = 'UPDATE' THEN
    UPDATE escala_producto
       SET EPR_CANT_DESDE = intCantidadDesde, EPR_CANT_HASTA = intCantidadHasta, EPR_PORCENTAJE_DSCTO = decPorcentajeDscto,
           EPR_USUARIO_MODIFICA = varUsuarioCrea, EPR_FECHA_MODIFICA = NOW()
     WHERE EPR_ID = intId;
    SELECT ROW_COUNT() AS FILAS;

  ELSEIF varSentencia = 'REEMPLAZAR' THEN
    UPDATE escala_producto
       SET EPR_ESTADO = 0, EPR_USUARIO_MODIFICA = varUsuarioCrea, EPR_FECHA_MODIFICA = NOW()
     WHERE EPR_PRM_ID = intIdPromocion AND EPR_ESTADO = 1;
    SELECT ROW_COUNT() AS FILAS;

  ELSEIF varSentencia = 'ELIMINAR' THEN
    DELETE FROM escala_producto WHERE EPR_ID = intId;
    SELECT ROW_COUNT() AS FILAS;

  ELSEIF varSentencia = 'SELECT_PRODUCTOS' THEN
    -- the brand's products in the company; inventario = 1 keeps only those with stock
    SELECT pr.PRD_ID, pr.PRD_CODIGO, pr.PRD_CODIGO_SAP AS CODIGO_SAP, pr.PRD_DESCRIPCION AS PRODUCTO, m.MAR_NOMBRE,
           IFNULL(SUM(i.DEI_CANTIDAD_SALDO), 0) AS STOCK
      FROM producto pr
      JOIN marca m ON m.MAR_ID = pr.PRD_MAR_ID
      LEFT JOIN producto_unidad u ON u.PRU_PRD_ID = pr.PRD_ID
      LEFT JOIN detalle_inventario i ON i.DEI_PRU_ID = u.PRU_ID AND i.DEI_EMP_ID = intIdEmp AND i.DEI_ESTADO = 1
     WHERE pr.PRD_ESTADO = 1
       AND (intIdMarca IS NULL OR intIdMarca = 0 OR pr.PRD_MAR_ID = intIdMarca)
       AND (varTipoNegocio IS NULL OR varTipoNegocio = '' OR pr.PRD_TIPO_NEGOCIO = varTipoNegocio)
     GROUP BY pr.PRD_ID, pr.PRD_CODIGO, pr.PRD_CODIGO_SAP, pr.PRD_DESCRIPCION, m.MAR_NOMBRE
    HAVING IFNULL(inventario, 0) = 0 OR STOCK > 0
     ORDER BY pr.PRD_DESCRIPCION;

  ELSEIF varSentencia IN ('SELECT_PRD_ESCALAS', 'SELECT_ESCALAS_PRODUCTO') THEN
    SELECT e.EPR_ID, e.EPR_PRM_ID AS PRM_ID, pr.PRD_ID, pr.PRD_CODIGO, pr.PRD_CODIGO_SAP AS CODIGO_SAP,
           pr.PRD_DESCRIPCION AS PRODUCTO, e.EPR_CANT_DESDE, e.EPR_CANT_HASTA, e.EPR_PORCENTAJE_DSCTO
      FROM escala_producto e
      JOIN producto pr ON pr.PRD_ID = e.EPR_PRD_ID
     WHERE e.EPR_PRM_ID = intIdPromocion AND e.EPR_ESTADO = 1
       AND (intIdProducto IS NULL OR e.EPR_PRD_ID = intIdProducto)
       AND (varValor IS NULL OR varValor = '' OR pr.PRD_CODIGO = varValor OR pr.PRD_DESCRIPCION LIKE CONCAT('%', varValor, '%'))
     ORDER BY pr.PRD_DESCRIPCION, e.EPR_CANT_DESDE;

  ELSEIF varSentencia IN ('SELECT_PRODUCTO_CODIGO', 'SELECT_PRODUCTO_NOMBRE') THEN
    SELECT pr.PRD_ID, pr.PRD_DESCRIPCION AS PRODUCTO, pr.PRD_CODIGO
      FROM producto pr
     WHERE pr.PRD_ESTADO = 1
       AND IF(varSentencia = 'SELECT_PRODUCTO_CODIGO', pr.PRD_CODIGO LIKE CONCAT(varCodigo, '%'),
              pr.PRD_DESCRIPCION LIKE CONCAT('%', varCodigo, '%'))
     ORDER BY pr.PRD_DESCRIPCION;
  END IF;
END $$
DELIMITER ;
