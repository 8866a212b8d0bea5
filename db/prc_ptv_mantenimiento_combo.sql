-- prc_ptv_mantenimiento_combo: combos (clsCombo). A combo is a product of its own (type CMB) with a unit, a price
-- row, and an inventory lot holding how many combos there are; its lines take units of other product units out of
-- their inventory lots, and every unit taken or returned is a kardex movement.
-- The parameters DEI_ID and PPC_ID share their names with columns: columns are always written with their alias.
DELIMITER $$
DROP PROCEDURE IF EXISTS prc_ptv_mantenimiento_combo $$
CREATE PROCEDURE prc_ptv_mantenimiento_combo(
  IN varSentencia VARCHAR(100),
  IN intEmpID INT,
  IN intCatID INT,
  IN intMarID INT,
  IN varDescripcion VARCHAR(200),
  IN varCodigoBarras VARCHAR(30),
  IN intIVA INT,
  IN intICE INT,
  IN intLotes INT,
  IN intConsep INT,
  IN varTipoPercha VARCHAR(20),
  IN varTipoBandeja VARCHAR(20),
  IN intEstado INT,
  IN varDeducible VARCHAR(20),
  IN intActual INT,
  IN decPVP DECIMAL(12,2),
  IN intBodegaId INT,
  IN datFechaElaboracion DATETIME,
  IN datFechaCaducidad DATETIME,
  IN varLote VARCHAR(30),
  IN varUsuarioCrea VARCHAR(50),
  IN intEmpIDPadre INT,
  IN decCosto VARCHAR(30),
  IN intProductoId INT,
  IN intProductoUnidadId INT,
  IN intIdPrecioLote INT,
  IN intIdDetalleInventario INT,
  IN DEI_ID INT,
  IN varUsuarioMod VARCHAR(50),
  IN intTprID INT,
  IN PPC_ID INT,
  IN intId INT
)
BEGIN
  DECLARE intPrdId INT;
  DECLARE intPruId INT;
  DECLARE intDeiId INT;
  DECLARE intPpcId INT;
  DECLARE intSaldo INT;
  DECLARE intFilas INT;
  DECLARE strLote VARCHAR(30);
  DECLARE intPdcId INT;

  IF varSentencia = 'INSERT' THEN
    INSERT INTO producto (PRD_EMP_ID, PRD_TPR_ID, PRD_CAT_ID, PRD_MAR_ID, PRD_DESCRIPCION, PRD_CODIGO_BARRAS, PRD_IVA, PRD_ICE,
                          PRD_LOTES, PRD_CONSEP, PRD_TIPO_PERCHA, PRD_TIPO_BANDEJA, PRD_TIPO_DEDUCIBLE, PRD_ESTADO, PRD_USUARIO_CREA)
    VALUES (intEmpIDPadre, (SELECT t.TPR_ID FROM tipo_producto t WHERE t.TPR_CODIGO = 'CMB'), intCatID, intMarID, varDescripcion,
            varCodigoBarras, IFNULL(intIVA, 0), IFNULL(intICE, 0), IFNULL(intLotes, 1), IFNULL(intConsep, 0), varTipoPercha,
            varTipoBandeja, varDeducible, IFNULL(intEstado, 1), varUsuarioCrea);
    SET intPrdId = LAST_INSERT_ID();
    UPDATE producto p SET p.PRD_CODIGO = CONCAT('CMB', LPAD(intPrdId, 5, '0')) WHERE p.PRD_ID = intPrdId;
    INSERT INTO producto_unidad (PRU_PRD_ID, PRU_UDM_ID, PRU_FACTOR) VALUES (intPrdId, 1, 1);
    SET intPruId = LAST_INSERT_ID();
    INSERT INTO precio_lote (PPC_PRU_ID, PPC_EMP_ID, PPC_LOTE, PPC_PVP, PPC_COSTO)
    VALUES (intPruId, intEmpID, varLote, decPVP, IFNULL(CAST(REPLACE(decCosto, ',', '.') AS DECIMAL(12,4)), 0));
    INSERT INTO detalle_inventario (DEI_EMP_ID, DEI_BOD_ID, DEI_PRU_ID, DEI_PPC_ID, DEI_LOTE, DEI_FECHA_ELABORACION,
                                    DEI_FECHA_CADUCIDAD, DEI_CANTIDAD_SALDO, DEI_USUARIO_CREA)
    VALUES (intEmpID, intBodegaId, intPruId, LAST_INSERT_ID(), varLote, datFechaElaboracion, datFechaCaducidad,
            IFNULL(intActual, 0), varUsuarioCrea);
    SELECT intPrdId AS PRD_ID;

  ELSEIF varSentencia = 'UPDATE' THEN
    UPDATE producto p
       SET p.PRD_CAT_ID = intCatID, p.PRD_MAR_ID = intMarID, p.PRD_DESCRIPCION = varDescripcion, p.PRD_CODIGO_BARRAS = varCodigoBarras,
           p.PRD_IVA = IFNULL(intIVA, 0), p.PRD_ICE = IFNULL(intICE, 0), p.PRD_CONSEP = IFNULL(intConsep, 0),
           p.PRD_TIPO_PERCHA = varTipoPercha, p.PRD_TIPO_BANDEJA = varTipoBandeja, p.PRD_TIPO_DEDUCIBLE = varDeducible,
           p.PRD_ESTADO = IFNULL(intEstado, p.PRD_ESTADO), p.PRD_USUARIO_MODIFICA = varUsuarioCrea, p.PRD_FECHA_MODIFICA = NOW()
     WHERE p.PRD_ID = intProductoId AND p.PRD_EMP_ID = intEmpIDPadre;
    SET intFilas = ROW_COUNT();
    UPDATE precio_lote pc JOIN producto_unidad u ON u.PRU_ID = pc.PPC_PRU_ID
       SET pc.PPC_PVP = decPVP, pc.PPC_LOTE = varLote, pc.PPC_COSTO = IFNULL(CAST(REPLACE(decCosto, ',', '.') AS DECIMAL(12,4)), pc.PPC_COSTO)
     WHERE u.PRU_PRD_ID = intProductoId AND pc.PPC_EMP_ID = intEmpID AND intFilas > 0;
    UPDATE detalle_inventario d JOIN producto_unidad u ON u.PRU_ID = d.DEI_PRU_ID
       SET d.DEI_BOD_ID = intBodegaId, d.DEI_LOTE = varLote, d.DEI_FECHA_ELABORACION = datFechaElaboracion,
           d.DEI_FECHA_CADUCIDAD = datFechaCaducidad, d.DEI_CANTIDAD_SALDO = IFNULL(intActual, d.DEI_CANTIDAD_SALDO),
           d.DEI_USUARIO_MODIFICA = varUsuarioCrea, d.DEI_FECHA_MODIFICA = NOW()
     WHERE u.PRU_PRD_ID = intProductoId AND d.DEI_EMP_ID = intEmpID AND intFilas > 0;
    SELECT intFilas AS FILAS;

  ELSEIF varSentencia = 'UPDATE_CANTIDAD_COMBO' THEN
    UPDATE detalle_inventario d JOIN producto_unidad u ON u.PRU_ID = d.DEI_PRU_ID
       SET d.DEI_CANTIDAD_SALDO = intActual, d.DEI_USUARIO_MODIFICA = varUsuarioCrea, d.DEI_FECHA_MODIFICA = NOW()
     WHERE u.PRU_PRD_ID = intProductoId AND d.DEI_EMP_ID = intEmpID;

  ELSEIF varSentencia IN ('INSERT_PRODUCTO', 'REFILL_PRODUCTO') THEN
    -- take intActual units of a lot (by its id when the caller gives one, else by its lot number) into the combo
    SELECT d.DEI_ID, d.DEI_PPC_ID, d.DEI_LOTE, d.DEI_CANTIDAD_SALDO INTO intDeiId, intPpcId, strLote, intSaldo
      FROM detalle_inventario d
     WHERE d.DEI_EMP_ID = intEmpID AND d.DEI_PRU_ID = intProductoUnidadId
       AND IF(intIdDetalleInventario > 0, d.DEI_ID = intIdDetalleInventario, d.DEI_LOTE = varLote)
     ORDER BY d.DEI_ID LIMIT 1;
    IF intDeiId IS NULL OR intSaldo < intActual THEN
      SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'El lote no tiene saldo suficiente';
    END IF;
    SET intPpcId = IFNULL(intIdPrecioLote, intPpcId);
    UPDATE detalle_inventario d
       SET d.DEI_CANTIDAD_SALDO = d.DEI_CANTIDAD_SALDO - intActual, d.DEI_USUARIO_MODIFICA = varUsuarioCrea, d.DEI_FECHA_MODIFICA = NOW()
     WHERE d.DEI_ID = intDeiId;
    SELECT c.PDC_ID INTO intPdcId FROM detalle_combo c WHERE c.PDC_PRD_ID = intProductoId AND c.PDC_DEI_ID = intDeiId LIMIT 1;
    IF intPdcId IS NULL THEN
      INSERT INTO detalle_combo (PDC_PRD_ID, PDC_PRU_ID, PDC_PPC_ID, PDC_DEI_ID, PDC_LOTE, PDC_CANTIDAD, PDC_USUARIO_CREA)
      VALUES (intProductoId, intProductoUnidadId, intPpcId, intDeiId, strLote, intActual, varUsuarioCrea);
      SET intPdcId = LAST_INSERT_ID();
    ELSE
      UPDATE detalle_combo c
         SET c.PDC_CANTIDAD = c.PDC_CANTIDAD + intActual, c.PDC_USUARIO_MODIFICA = varUsuarioCrea, c.PDC_FECHA_MODIFICA = NOW()
       WHERE c.PDC_ID = intPdcId;
    END IF;
    INSERT INTO kardex (KAR_EMP_ID, KAR_PRD_ID, KAR_PRU_ID, KAR_PPC_ID, KAR_DEI_ID, KAR_LOTE, KAR_TIPO, KAR_CANTIDAD, KAR_SALDO, KAR_USUARIO)
    VALUES (intEmpID, intProductoId, intProductoUnidadId, intPpcId, intDeiId, strLote,
            'EGRESO COMBO', intActual, intSaldo - intActual, varUsuarioCrea);
    SELECT intPdcId AS PDC_ID;

  ELSEIF varSentencia = 'DEVOLVER_PRODUCTO' THEN
    -- return intActual units from the combo to their lot
    SELECT c.PDC_ID, d.DEI_PPC_ID, d.DEI_LOTE, d.DEI_CANTIDAD_SALDO INTO intPdcId, intPpcId, strLote, intSaldo
      FROM detalle_combo c JOIN detalle_inventario d ON d.DEI_ID = c.PDC_DEI_ID
     WHERE c.PDC_PRD_ID = intProductoId AND c.PDC_DEI_ID = intIdDetalleInventario AND c.PDC_PRU_ID = intProductoUnidadId
       AND c.PDC_CANTIDAD >= intActual AND d.DEI_EMP_ID = intEmpID
     LIMIT 1;
    IF intPdcId IS NULL THEN
      SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'El combo no tiene esas unidades del lote';
    END IF;
    UPDATE detalle_combo c
       SET c.PDC_CANTIDAD = c.PDC_CANTIDAD - intActual, c.PDC_USUARIO_MODIFICA = varUsuarioCrea, c.PDC_FECHA_MODIFICA = NOW()
     WHERE c.PDC_ID = intPdcId;
    UPDATE detalle_inventario d
       SET d.DEI_CANTIDAD_SALDO = d.DEI_CANTIDAD_SALDO + intActual, d.DEI_USUARIO_MODIFICA = varUsuarioCrea, d.DEI_FECHA_MODIFICA = NOW()
     WHERE d.DEI_ID = intIdDetalleInventario;
    INSERT INTO kardex (KAR_EMP_ID, KAR_PRD_ID, KAR_PRU_ID, KAR_PPC_ID, KAR_DEI_ID, KAR_LOTE, KAR_TIPO, KAR_CANTIDAD, KAR_SALDO, KAR_USUARIO)
    VALUES (intEmpID, intProductoId, intProductoUnidadId, intPpcId, intIdDetalleInventario, strLote, 'DEVOLUCION COMBO',
            -intActual, intSaldo + intActual, varUsuarioCrea);
    SELECT intSaldo + intActual AS DEI_CANTIDAD_SALDO;

  ELSEIF varSentencia = 'SELECT_KARDEX' THEN
    SELECT EXISTS (SELECT 1 FROM kardex k WHERE k.KAR_PRD_ID = intProductoId AND k.KAR_EMP_ID = intEmpID) AS HAY_KARDEX;

  ELSEIF varSentencia = 'SELECT_EXISTENCIA' THEN
    SELECT IFNULL(SUM(d.DEI_CANTIDAD_SALDO), 0) AS EXISTENCIA
      FROM detalle_inventario d JOIN producto_unidad u ON u.PRU_ID = d.DEI_PRU_ID
     WHERE u.PRU_PRD_ID = intProductoId AND d.DEI_EMP_ID = intEmpID;

  ELSEIF varSentencia = 'VALIDAR_CODIGO' THEN
    SELECT COUNT(*) AS CANTIDAD
      FROM producto p
     WHERE p.PRD_CODIGO_BARRAS = varCodigoBarras AND (intProductoId IS NULL OR p.PRD_ID <> intProductoId)
       AND (p.PRD_EMP_ID = intEmpID OR EXISTS (SELECT 1 FROM producto_unidad u JOIN precio_lote pc ON pc.PPC_PRU_ID = u.PRU_ID
                                                 WHERE u.PRU_PRD_ID = p.PRD_ID AND pc.PPC_EMP_ID = intEmpID));

  ELSEIF varSentencia = 'SELECT_EXISTENCIA_PRODUCTO' THEN
    SELECT IFNULL(SUM(d.DEI_CANTIDAD_SALDO), 0) AS EXISTENCIA
      FROM detalle_inventario d
     WHERE d.DEI_PRU_ID = intProductoUnidadId AND d.DEI_EMP_ID = intEmpID AND d.DEI_LOTE = varLote;

  ELSEIF varSentencia = 'UPDATE_DETALLE' THEN
    UPDATE detalle_inventario d
       SET d.DEI_CANTIDAD_SALDO = intActual, d.DEI_USUARIO_MODIFICA = IFNULL(varUsuarioMod, varUsuarioCrea), d.DEI_FECHA_MODIFICA = NOW()
     WHERE d.DEI_ID = DEI_ID AND d.DEI_EMP_ID = intEmpID AND d.DEI_PRU_ID = intProductoUnidadId;

  ELSEIF varSentencia IN ('SELECT', 'SELECT_BY_ID') THEN
    SELECT p.PRD_ID, u.PRU_ID, p.PRD_MAR_ID AS MAR_ID, p.PRD_CAT_ID AS CAT_ID, p.PRD_CODIGO, p.PRD_DESCRIPCION, p.PRD_CODIGO_BARRAS,
           p.PRD_IVA, p.PRD_ICE, p.PRD_CONSEP, p.PRD_TIPO_PERCHA, p.PRD_TIPO_BANDEJA, p.PRD_TIPO_DEDUCIBLE,
           d.DEI_FECHA_ELABORACION, d.DEI_FECHA_CADUCIDAD, pc.PPC_PVP, d.DEI_BOD_ID AS INV_BOG_ID, d.DEI_LOTE,
           d.DEI_CANTIDAD_SALDO, p.PRD_ESTADO, p.PRD_USUARIO_CREA, p.PRD_FECHA_CREA, p.PRD_USUARIO_MODIFICA,
           p.PRD_FECHA_MODIFICA, CAST(pc.PPC_COSTO AS CHAR) AS PVP_DESC
      FROM producto p
      JOIN producto_unidad u ON u.PRU_PRD_ID = p.PRD_ID
      JOIN detalle_inventario d ON d.DEI_PRU_ID = u.PRU_ID AND d.DEI_EMP_ID = intEmpID
      LEFT JOIN precio_lote pc ON pc.PPC_ID = d.DEI_PPC_ID
     WHERE IF(varSentencia = 'SELECT_BY_ID', p.PRD_ID = intProductoId,
              (intEstado IS NULL OR p.PRD_ESTADO = intEstado)
              AND (datFechaElaboracion IS NULL OR d.DEI_FECHA_ELABORACION >= datFechaElaboracion)
              AND (datFechaCaducidad IS NULL OR d.DEI_FECHA_CADUCIDAD <= datFechaCaducidad)
              AND (intTprID IS NULL OR p.PRD_TPR_ID = intTprID))
     ORDER BY p.PRD_DESCRIPCION, d.DEI_ID;

  ELSEIF varSentencia IN ('SELECT_DETALLE_COMBO', 'SELECT_DETALLE_COMBO_SALDO') THEN
    -- the combo's lines of a product unit; the _SALDO one only those that still hold units
    SELECT c.PDC_PRU_ID AS PRU_ID, c.PDC_DEI_ID AS DEI_ID, c.PDC_LOTE, d.DEI_FECHA_CADUCIDAD, c.PDC_CANTIDAD, c.PDC_PPC_ID AS PPC_ID
      FROM detalle_combo c JOIN detalle_inventario d ON d.DEI_ID = c.PDC_DEI_ID
     WHERE c.PDC_PRD_ID = intProductoId AND c.PDC_PRU_ID = intProductoUnidadId
       AND (intIdPrecioLote IS NULL OR c.PDC_PPC_ID = intIdPrecioLote)
       AND (varSentencia = 'SELECT_DETALLE_COMBO' OR c.PDC_CANTIDAD > 0)
     ORDER BY c.PDC_ID;

  ELSEIF varSentencia = 'SELECT_PRODUCTOS' THEN
    -- the product's units with their price rows
    SELECT u.PRU_ID, p.PRD_DESCRIPCION, pc.PPC_ID
      FROM producto p
      JOIN producto_unidad u ON u.PRU_PRD_ID = p.PRD_ID
      JOIN precio_lote pc ON pc.PPC_PRU_ID = u.PRU_ID AND pc.PPC_ESTADO = 1
     WHERE p.PRD_ID = intProductoId
     ORDER BY u.PRU_ID, pc.PPC_ID;

  ELSEIF varSentencia = 'SELECT_PRD_COMBO' THEN
    -- the price rows of a product unit in the company; PVP_DESC carries the cost, as the combo's cost is the sum of them
    SELECT p.PRD_DESCRIPCION, CAST(pc.PPC_COSTO AS CHAR) AS PVP_DESC, pc.PPC_PVP, pc.PPC_ID, u.PRU_ID
      FROM producto_unidad u
      JOIN producto p ON p.PRD_ID = u.PRU_PRD_ID
      JOIN precio_lote pc ON pc.PPC_PRU_ID = u.PRU_ID AND pc.PPC_EMP_ID = intEmpID AND pc.PPC_ESTADO = 1
     WHERE u.PRU_ID = intProductoId AND p.PRD_EMP_ID = intEmpIDPadre
     ORDER BY pc.PPC_ID;

  ELSEIF varSentencia = 'SELECT_PRODUCTOS_COMBO' THEN
    SELECT DISTINCT p.PRD_DESCRIPCION, c.PDC_PRU_ID AS PRU_ID
      FROM detalle_combo c
      JOIN producto_unidad u ON u.PRU_ID = c.PDC_PRU_ID
      JOIN producto p ON p.PRD_ID = u.PRU_PRD_ID
     WHERE c.PDC_PRD_ID = intProductoId AND c.PDC_CANTIDAD > 0
     ORDER BY c.PDC_PRU_ID;

  ELSEIF varSentencia = 'SELECT_LOTES' THEN
    SELECT d.DEI_FECHA_CADUCIDAD, d.DEI_LOTE, d.DEI_CANTIDAD_SALDO
      FROM detalle_inventario d
     WHERE d.DEI_EMP_ID = intEmpID AND d.DEI_BOD_ID = intBodegaId AND d.DEI_PRU_ID = intProductoUnidadId
       AND d.DEI_CANTIDAD_SALDO > 0 AND d.DEI_ESTADO = 1
     ORDER BY d.DEI_FECHA_CADUCIDAD;

  ELSEIF varSentencia = 'SELECT_LOTES_DEVOLUCION' THEN
    SELECT k.KAR_LOTE, SUM(k.KAR_CANTIDAD) AS KAR_CANTIDAD
      FROM kardex k
     WHERE k.KAR_EMP_ID = intEmpID AND k.KAR_PRD_ID = intProductoId AND k.KAR_PRU_ID = intProductoUnidadId
       AND (PPC_ID IS NULL OR k.KAR_PPC_ID = PPC_ID)
     GROUP BY k.KAR_LOTE
    HAVING SUM(k.KAR_CANTIDAD) > 0
     ORDER BY k.KAR_LOTE;

  ELSEIF varSentencia = 'SELECT_BODEGA' THEN
    SELECT IFNULL(MIN(d.DEI_BOD_ID), 0) AS BOD_ID
      FROM detalle_inventario d
     WHERE d.DEI_EMP_ID = intEmpID AND d.DEI_PRU_ID = intProductoUnidadId AND d.DEI_LOTE = varLote;

  ELSEIF varSentencia = 'SELECT_LOTE' THEN
    SELECT c.PDC_LOTE
      FROM detalle_combo c JOIN detalle_inventario d ON d.DEI_ID = c.PDC_DEI_ID
     WHERE c.PDC_PRD_ID = intId AND c.PDC_PRU_ID = intProductoUnidadId AND c.PDC_PPC_ID = PPC_ID AND d.DEI_EMP_ID = intEmpID
     ORDER BY c.PDC_ID LIMIT 1;

  ELSEIF varSentencia = 'SELECT_TIPO_PRODUCTO' THEN
    SELECT t.TPR_ID FROM tipo_producto t WHERE t.TPR_CODIGO = 'CMB';
  END IF;
END $$
DELIMITER ;
