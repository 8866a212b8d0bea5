-- prc_ptv_mantenimiento_PMP: bonus promotions (clsPMP). The class sends and reads its dates as dd/MM/yyyy text.
DELIMITER $$
DROP PROCEDURE IF EXISTS prc_ptv_mantenimiento_PMP $$
CREATE PROCEDURE prc_ptv_mantenimiento_PMP(
  IN varSentencia VARCHAR(100),
  IN intIdEmpresaPadre INT,
  IN intIdProveedor INT,
  IN intIdProductounidad INT,
  IN intTipoProducto INT,
  IN intEstado VARCHAR(10),
  IN intIdPromocion INT,
  IN intIdEmpresa INT,
  IN varFechaInicio VARCHAR(10),
  IN varFechaFin VARCHAR(10),
  IN varValor VARCHAR(200),
  IN intIdProducto INT,
  IN varUsuarioModifica VARCHAR(50),
  IN varDescripcion VARCHAR(200),
  IN intCantidad INT,
  IN intBonificacion INT,
  IN varFechaReposicion VARCHAR(10),
  IN intDiasControl INT,
  IN intCantidadControl INT,
  IN varUsuarioCrea VARCHAR(50),
  IN intFactor INT,
  IN varCodigoSAP VARCHAR(20)
)
BEGIN
  IF varSentencia IN ('SELECT', 'SELECT_PROM_PRODUCTO') THEN
    SELECT p.PMP_DESCRIPCION, pr.PRD_ID, p.PMP_ID, p.PMP_PRU_ID AS PRU_ID, p.PMP_EMP_ID, p.PMP_CANTIDAD, p.PMP_BONIFICACION,
           p.PMP_FECHA_INICIO, p.PMP_FECHA_FIN, p.PMP_FECHA_REPOSICION, p.PMP_DIAS_CONTROL, p.PMP_CANTIDAD_CONTROL,
           p.PMP_FECHA_CREA, p.PMP_FECHA_MODIFICA, p.PMP_USUARIO_CREA, p.PMP_USUARIO_MODIFICA, t.TER_NOMBRE,
           IFNULL(p.PMP_TER_ID, 0) AS PMP_TER_ID, pr.PRD_DESCRIPCION AS PRD_NOMBRE, p.PMP_ESTADO
      FROM promocion_pmp p
      JOIN producto_unidad u ON u.PRU_ID = p.PMP_PRU_ID
      JOIN producto pr ON pr.PRD_ID = u.PRU_PRD_ID
      LEFT JOIN tercero t ON t.TER_ID = p.PMP_TER_ID
     WHERE IF(varSentencia = 'SELECT_PROM_PRODUCTO', p.PMP_ID = intIdPromocion,
              IFNULL(intIdEmpresaPadre, 0) IN (0, p.PMP_EMP_ID)
              AND IFNULL(intIdProveedor, 0) IN (0, p.PMP_TER_ID)
              AND IFNULL(intIdProductounidad, 0) IN (0, p.PMP_PRU_ID)
              AND IFNULL(intTipoProducto, 0) IN (0, pr.PRD_ID)
              AND (IFNULL(intEstado, '') = '' OR p.PMP_ESTADO = intEstado))
     ORDER BY p.PMP_FECHA_INICIO DESC, p.PMP_ID DESC;

  ELSEIF varSentencia = 'SELECT_DUPLICADO' THEN
    -- the other promotions of the product unit whose dates overlap the ones given
    SELECT p.PMP_PRU_ID AS PRU_ID, p.PMP_FECHA_INICIO, p.PMP_FECHA_FIN
      FROM promocion_pmp p
     WHERE p.PMP_PRU_ID = intIdProductounidad AND p.PMP_EMP_ID = intIdEmpresa AND p.PMP_ID <> IFNULL(intIdPromocion, 0)
       AND (IFNULL(intEstado, '') = '' OR p.PMP_ESTADO = intEstado)
       AND p.PMP_FECHA_INICIO <= STR_TO_DATE(varFechaFin, '%d/%m/%Y')
       AND p.PMP_FECHA_FIN >= STR_TO_DATE(varFechaInicio, '%d/%m/%Y')
     ORDER BY p.PMP_FECHA_INICIO;

  ELSEIF varSentencia = 'SELECT_CLIENTE_PMP' THEN
    SELECT p.PMP_DESCRIPCION, p.PMP_CANTIDAD, p.PMP_BONIFICACION, SUM(k.PKA_CANTIDAD) AS PKA_CANTIDAD, k.PKA_TER_ID AS TER_ID,
           p.PMP_ID, p.PMP_PRU_ID AS PRU_ID, tp.TPR_DESCRIPCION
      FROM kardex_pmp k
      JOIN promocion_pmp p ON p.PMP_ID = k.PKA_PMP_ID
      JOIN producto_unidad u ON u.PRU_ID = p.PMP_PRU_ID
      JOIN producto pr ON pr.PRD_ID = u.PRU_PRD_ID
      JOIN tipo_producto tp ON tp.TPR_ID = pr.PRD_TPR_ID
     WHERE k.PKA_TER_ID = varValor AND (p.PMP_DIAS_CONTROL = 0 OR k.PKA_FECHA >= CURDATE() - INTERVAL p.PMP_DIAS_CONTROL DAY)
     GROUP BY p.PMP_ID, k.PKA_TER_ID
     ORDER BY p.PMP_ID;

  ELSEIF varSentencia = 'SELECT_PMP_PRODUCTO' THEN
    -- the product unit's promotions in force today
    SELECT p.PMP_ID, p.PMP_PRU_ID AS PRU_ID, p.PMP_DESCRIPCION, p.PMP_CANTIDAD, p.PMP_BONIFICACION, p.PMP_FECHA_INICIO,
           p.PMP_FECHA_FIN, p.PMP_DIAS_CONTROL, p.PMP_CANTIDAD_CONTROL, p.PMP_ESTADO
      FROM promocion_pmp p
     WHERE p.PMP_PRU_ID = intIdProductounidad AND p.PMP_ESTADO = 1 AND CURDATE() BETWEEN p.PMP_FECHA_INICIO AND p.PMP_FECHA_FIN
     ORDER BY p.PMP_FECHA_INICIO;

  ELSEIF varSentencia = 'SELECT_TERCERO' THEN
    SELECT t.TER_ID, t.TER_RAZONSOCIAL FROM tercero t WHERE t.TER_TIPO = 'PROVEEDOR' AND t.TER_ESTADO = 1 ORDER BY t.TER_RAZONSOCIAL;

  ELSEIF varSentencia IN ('SELECT_PRU_UNIDAD', 'SELECT PRODUCTO UNIDAD') THEN
    -- the product's unit priced in the company: the base one (smallest factor), or the purchase one (largest factor)
    SELECT IFNULL((SELECT u.PRU_ID FROM producto_unidad u
                    WHERE u.PRU_PRD_ID = intIdProducto AND u.PRU_ESTADO = 1
                      AND EXISTS (SELECT 1 FROM precio_lote pc WHERE pc.PPC_PRU_ID = u.PRU_ID AND pc.PPC_EMP_ID = intIdEmpresa)
                    ORDER BY IF(varSentencia = 'SELECT_PRU_UNIDAD', u.PRU_FACTOR, -u.PRU_FACTOR) LIMIT 1), 0) AS PRU_ID;

  ELSEIF varSentencia = 'SELECT_PRU_UNIDAD_SAP' THEN
    SELECT IFNULL((SELECT u.PRU_ID FROM producto_unidad u JOIN producto pr ON pr.PRD_ID = u.PRU_PRD_ID
                    WHERE pr.PRD_CODIGO_SAP = varCodigoSAP AND u.PRU_FACTOR = intFactor LIMIT 1), 0) AS PRU_ID;

  ELSEIF varSentencia = 'SELECT_PRODUCTO_PROMOCION' THEN
    SELECT COUNT(*) AS CANTIDAD FROM promocion_pmp p WHERE p.PMP_PRU_ID = intIdProductounidad AND p.PMP_ESTADO = 1;

  ELSEIF varSentencia = 'SELECT PROMO KARDEX' THEN
    SELECT COUNT(*) AS CANTIDAD FROM kardex_pmp k WHERE k.PKA_PMP_ID = intIdPromocion AND k.PKA_EMP_ID = intIdEmpresa;

  ELSEIF varSentencia = 'SELECT PROVEEDOR PRODUCTO' THEN
    SELECT CONCAT(pr.PRD_DESCRIPCION, ' - ', udm.UDM_DESCRIPCION) AS PMP_DESCRIPCION, u.PRU_ID
      FROM producto pr
      JOIN producto_unidad u ON u.PRU_PRD_ID = pr.PRD_ID AND u.PRU_ESTADO = 1
      JOIN unidad_medida udm ON udm.UDM_ID = u.PRU_UDM_ID
     WHERE pr.PRD_TER_ID = intIdProveedor AND pr.PRD_ESTADO = 1
       AND EXISTS (SELECT 1 FROM precio_lote pc WHERE pc.PPC_PRU_ID = u.PRU_ID AND pc.PPC_EMP_ID = intIdEmpresa)
     ORDER BY PMP_DESCRIPCION;

  ELSEIF varSentencia = 'SELECT_PROMOCION' THEN
    SELECT p.PMP_DESCRIPCION, p.PMP_ID
      FROM promocion_pmp p
     WHERE p.PMP_EMP_ID = intIdEmpresa AND IFNULL(intIdPromocion, 0) IN (0, p.PMP_ID)
     ORDER BY p.PMP_DESCRIPCION;

  ELSEIF varSentencia = 'INSERT' THEN
    INSERT INTO promocion_pmp (PMP_EMP_ID, PMP_PRU_ID, PMP_TER_ID, PMP_DESCRIPCION, PMP_CANTIDAD, PMP_BONIFICACION, PMP_FECHA_INICIO,
                               PMP_FECHA_FIN, PMP_FECHA_REPOSICION, PMP_DIAS_CONTROL, PMP_CANTIDAD_CONTROL, PMP_ESTADO, PMP_USUARIO_CREA)
    VALUES (intIdEmpresa, intIdProductounidad, intIdProveedor, varDescripcion, intCantidad, intBonificacion,
            STR_TO_DATE(varFechaInicio, '%d/%m/%Y'), STR_TO_DATE(varFechaFin, '%d/%m/%Y'), STR_TO_DATE(varFechaReposicion, '%d/%m/%Y'),
            IFNULL(intDiasControl, 0), IFNULL(intCantidadControl, 0), IFNULL(NULLIF(intEstado, ''), 1), varUsuarioCrea);
    SELECT LAST_INSERT_ID() AS PMP_ID;

  ELSEIF varSentencia = 'UPDATE' THEN
    UPDATE promocion_pmp
       SET PMP_ESTADO = IFNULL(NULLIF(intEstado, ''), PMP_ESTADO), PMP_DESCRIPCION = varDescripcion, PMP_CANTIDAD = intCantidad,
           PMP_BONIFICACION = intBonificacion, PMP_FECHA_INICIO = STR_TO_DATE(varFechaInicio, '%d/%m/%Y'),
           PMP_FECHA_FIN = STR_TO_DATE(varFechaFin, '%d/%m/%Y'), PMP_FECHA_REPOSICION = STR_TO_DATE(varFechaReposicion, '%d/%m/%Y'),
           PMP_DIAS_CONTROL = intDiasControl, PMP_CANTIDAD_CONTROL = intCantidadControl,
           PMP_USUARIO_MODIFICA = varUsuarioModifica, PMP_FECHA_MODIFICA = NOW()
     WHERE PMP_ID = intIdPromocion AND PMP_EMP_ID = intIdEmpresa;

  ELSEIF varSentencia = 'UPDATE_ESTADO' THEN
    UPDATE promocion_pmp
       SET PMP_ESTADO = 0, PMP_USUARIO_MODIFICA = varUsuarioModifica, PMP_FECHA_MODIFICA = NOW()
     WHERE PMP_PRU_ID = intIdProductounidad AND PMP_ESTADO = 1;

  ELSEIF varSentencia = 'UPDATE_FECHA_FIN' THEN
    UPDATE promocion_pmp
       SET PMP_FECHA_FIN = STR_TO_DATE(varFechaFin, '%d/%m/%Y'), PMP_USUARIO_MODIFICA = varUsuarioModifica, PMP_FECHA_MODIFICA = NOW()
     WHERE PMP_ID = intIdPromocion AND PMP_EMP_ID = intIdEmpresa;

  ELSEIF varSentencia = 'UPDATE ESTADO' THEN
    UPDATE promocion_pmp
       SET PMP_ESTADO = intEstado, PMP_USUARIO_MODIFICA = varUsuarioModifica, PMP_FECHA_MODIFICA = NOW()
     WHERE PMP_ID = intIdPromocion AND PMP_EMP_ID = intIdEmpresa;

  ELSEIF varSentencia = 'SELECT_PMP_X_CADUCAR' THEN
    -- active promotions that end within the next 15 days
    SELECT p.PMP_ID, p.PMP_BONIFICACION, p.PMP_CANTIDAD, p.PMP_FECHA_INICIO, p.PMP_FECHA_FIN, t.TER_NOMBRE,
           pr.PRD_DESCRIPCION AS PRD_NOMBRE
      FROM promocion_pmp p
      JOIN producto_unidad u ON u.PRU_ID = p.PMP_PRU_ID
      JOIN producto pr ON pr.PRD_ID = u.PRU_PRD_ID
      LEFT JOIN tercero t ON t.TER_ID = p.PMP_TER_ID
     WHERE p.PMP_ESTADO = 1 AND p.PMP_FECHA_FIN BETWEEN CURDATE() AND CURDATE() + INTERVAL 15 DAY
     ORDER BY p.PMP_FECHA_FIN;
  END IF;
END $$
DELIMITER ;
