-- prc_ptv_mantenimiento_promocion: promotions, their products and prizes, product look-ups (clsPromocion,
-- clsTipoPromocion, clsRepVentasPromo, clsProducto).
-- clsProducto.funSelectPorParametro passes its own sentencia; accepted: 'SELECT PRODUCTO' (the product units priced
-- in the company) and 'SELECT_PRODUCTO_CONVENIO' (one row per product, its base unit), filtered by varFiltro:
-- 'CODIGO' (PRD_CODIGO = varValor), 'NOMBRE' (PRD_DESCRIPCION contains varValor), 'BARRAS' (barcode = varValor).
DELIMITER $$
DROP PROCEDURE IF EXISTS prc_ptv_mantenimiento_promocion $$
CREATE PROCEDURE prc_ptv_mantenimiento_promocion(
  IN varSentencia VARCHAR(100),
  IN intIdTercero INT,
  IN intTipoPromocion INT,
  IN intIdMarca INT,
  IN datFechaInicio DATETIME,
  IN datFechaFin DATETIME,
  IN intEstado INT,
  IN intIdProducto INT,
  IN intIdEmpresa INT,
  IN intTipoDescuento INT,
  IN intIdPromocion INT,
  IN intIdEmpresaPadre INT,
  IN intIdProductounidad INT,
  IN intIdProductoPrecio INT,
  IN intIdCategoria INT,
  IN varUsuarioModifica VARCHAR(50),
  IN varDescripcion VARCHAR(200),
  IN decPorcentajeDescuento DECIMAL(18,4),
  IN decMontoMarca DECIMAL(18,4),
  IN decMontoProducto DECIMAL(18,4),
  IN decMontoAdicMarca DECIMAL(18,4),
  IN decMontoAdicProducto DECIMAL(18,4),
  IN varUsuarioCrea VARCHAR(50),
  IN intCantidad INT,
  IN intFactor INT,
  IN varValor VARCHAR(200),
  IN varFiltro VARCHAR(50)
)
BEGIN
  IF varSentencia = 'SELECT TIPO' THEN
    SELECT TPO_ID, TPO_DESCRIPCION, TPO_ESTADO, TPO_CODIGO
      FROM tipo_promocion
     WHERE TPO_EMP_ID = intIdEmpresa
     ORDER BY TPO_ID;

  ELSEIF varSentencia = 'INSERT' THEN
    INSERT INTO promocion (PRM_EMP_ID, PRM_TPO_ID, PRM_TER_ID, PRM_CAT_ID, PRM_MAR_ID, PRM_DESCRIPCION, PRM_FECHA_INICIO,
                           PRM_FECHA_FIN, PRM_TIPO_DESCUENTO, PRM_PTJE_DESCUENTO, PRM_MONTO_MARCA, PRM_MONTO_PRODUCTO,
                           PRM_MONTO_ADIC_MARCA, PRM_MONTO_ADIC_PRODUCTO, PRM_CANTIDAD, PRM_ESTADO, PRM_USUARIO_CREA)
    VALUES (intIdEmpresa, intTipoPromocion, intIdTercero, intIdCategoria, intIdMarca, varDescripcion, datFechaInicio,
            datFechaFin, intTipoDescuento, IFNULL(decPorcentajeDescuento, 0), IFNULL(decMontoMarca, 0), IFNULL(decMontoProducto, 0),
            IFNULL(decMontoAdicMarca, 0), IFNULL(decMontoAdicProducto, 0), intCantidad, IFNULL(intEstado, 1), varUsuarioCrea);
    SELECT LAST_INSERT_ID() AS PRM_ID;

  ELSEIF varSentencia = 'UPDATE' THEN
    UPDATE promocion
       SET PRM_ESTADO = intEstado, PRM_DESCRIPCION = varDescripcion, PRM_PTJE_DESCUENTO = IFNULL(decPorcentajeDescuento, 0),
           PRM_FECHA_INICIO = datFechaInicio, PRM_FECHA_FIN = datFechaFin, PRM_TIPO_DESCUENTO = intTipoDescuento,
           PRM_CAT_ID = intIdCategoria, PRM_MAR_ID = intIdMarca, PRM_MONTO_MARCA = IFNULL(decMontoMarca, 0),
           PRM_MONTO_PRODUCTO = IFNULL(decMontoProducto, 0), PRM_MONTO_ADIC_MARCA = IFNULL(decMontoAdicMarca, 0),
           PRM_MONTO_ADIC_PRODUCTO = IFNULL(decMontoAdicProducto, 0),
           PRM_USUARIO_MODIFICA = varUsuarioModifica, PRM_FECHA_MODIFICA = NOW()
     WHERE PRM_ID = intIdPromocion AND PRM_EMP_ID = intIdEmpresa;
    SELECT ROW_COUNT() AS FILAS;

  ELSEIF varSentencia = 'UPDATE_FECHA_FIN' THEN
    UPDATE promocion
       SET PRM_FECHA_FIN = datFechaFin, PRM_USUARIO_MODIFICA = varUsuarioModifica, PRM_FECHA_MODIFICA = NOW()
     WHERE PRM_ID = intIdPromocion AND PRM_EMP_ID = intIdEmpresa;

  ELSEIF varSentencia = 'UPDATE_ESTADO_FECHA_FIN' THEN
    UPDATE promocion
       SET PRM_ESTADO = 0, PRM_USUARIO_MODIFICA = varUsuarioModifica, PRM_FECHA_MODIFICA = NOW()
     WHERE PRM_EMP_ID = intIdEmpresa AND PRM_ESTADO = 1 AND DATE(PRM_FECHA_FIN) < CURDATE();

  ELSEIF varSentencia IN ('SELECT', 'SELECT_PROMOCION_OFE', 'SELECT_PROM_MARCAS', 'SELECT_PROM_CATEGORIA') THEN
    SELECT p.PRM_EMP_ID, m.MAR_NOMBRE, p.PRM_DESCRIPCION, p.PRM_ID, t.TPO_ID, t.TPO_CODIGO, p.PRM_FECHA_INICIO,
           p.PRM_FECHA_FIN, t.TPO_DESCRIPCION, p.PRM_ESTADO, p.PRM_TIPO_DESCUENTO
      FROM promocion p
      JOIN tipo_promocion t ON t.TPO_ID = p.PRM_TPO_ID
      LEFT JOIN marca m ON m.MAR_ID = p.PRM_MAR_ID
     WHERE CASE varSentencia
             WHEN 'SELECT_PROMOCION_OFE' THEN p.PRM_ESTADO = 1 AND CURDATE() BETWEEN DATE(p.PRM_FECHA_INICIO) AND DATE(p.PRM_FECHA_FIN)
             WHEN 'SELECT_PROM_MARCAS' THEN p.PRM_ESTADO = 1 AND p.PRM_MAR_ID = intIdMarca
             WHEN 'SELECT_PROM_CATEGORIA' THEN p.PRM_ESTADO = 1 AND p.PRM_CAT_ID = intIdCategoria
             ELSE (intIdTercero IS NULL OR intIdTercero = 0 OR p.PRM_TER_ID = intIdTercero)
              AND (intTipoPromocion IS NULL OR p.PRM_TPO_ID = intTipoPromocion)
              AND (intIdMarca IS NULL OR p.PRM_MAR_ID = intIdMarca)
              AND (datFechaInicio IS NULL OR p.PRM_FECHA_FIN >= datFechaInicio)
              AND (datFechaFin IS NULL OR p.PRM_FECHA_INICIO <= datFechaFin)
              AND (intEstado IS NULL OR p.PRM_ESTADO = intEstado)
              AND (intIdProducto IS NULL OR EXISTS (SELECT 1 FROM detalle_promocion d WHERE d.DPR_PRM_ID = p.PRM_ID
                                                       AND d.DPR_PRU_ID = intIdProducto AND d.DPR_ESTADO = 1))
              AND (intIdEmpresa IS NULL OR p.PRM_EMP_ID = intIdEmpresa)
              AND (intTipoDescuento IS NULL OR p.PRM_TIPO_DESCUENTO = intTipoDescuento)
           END
     ORDER BY p.PRM_FECHA_INICIO DESC, p.PRM_ID DESC;

  ELSEIF varSentencia = 'SELECT_BY_ID' THEN
    SELECT IFNULL(p.PRM_CAT_ID, 0) AS CAT_ID, IFNULL(p.PRM_TER_ID, 0) AS CNV_TER_ID, IFNULL(p.PRM_MAR_ID, 0) AS MAR_ID,
           p.PRM_DESCRIPCION, c.CAT_NOMBRE, m.MAR_NOMBRE, p.PRM_FECHA_INICIO, p.PRM_FECHA_FIN, p.PRM_ESTADO,
           p.PRM_PTJE_DESCUENTO, p.PRM_MONTO_MARCA, p.PRM_MONTO_PRODUCTO, p.PRM_MONTO_ADIC_MARCA,
           p.PRM_MONTO_ADIC_PRODUCTO, p.PRM_CANTIDAD
      FROM promocion p
      LEFT JOIN categoria c ON c.CAT_ID = p.PRM_CAT_ID
      LEFT JOIN marca m ON m.MAR_ID = p.PRM_MAR_ID
     WHERE p.PRM_ID = intIdPromocion AND p.PRM_EMP_ID = intIdEmpresa;

  ELSEIF varSentencia = 'INSERT_DETALLE' THEN
    INSERT INTO detalle_promocion (DPR_PRM_ID, DPR_EMP_ID, DPR_PRU_ID, DPR_PPC_ID, DPR_FACTOR, DPR_PTJE_DESCUENTO, DPR_ESTADO, DPR_USUARIO_CREA)
    VALUES (intIdPromocion, intIdEmpresa, intIdProductounidad, intIdProductoPrecio, IFNULL(intFactor, 1),
            IFNULL(decPorcentajeDescuento, 0), IFNULL(intEstado, 1), varUsuarioCrea);
    SELECT LAST_INSERT_ID() AS DPR_ID;

  ELSEIF varSentencia = 'INSERT_PREMIO' THEN
    INSERT INTO premio_promocion (PMIO_PRM_ID, PMIO_EMP_ID, PMIO_PRU_ID, PMIO_PPC_ID, PMIO_FACTOR, PMIO_CANTIDAD,
                                  PMIO_PTJE_DESCUENTO, PMIO_ESTADO, PMIO_USUARIO_CREA)
    VALUES (intIdPromocion, intIdEmpresa, intIdProductounidad, intIdProductoPrecio, IFNULL(intFactor, 1), IFNULL(intCantidad, 1),
            IFNULL(decPorcentajeDescuento, 0), IFNULL(intEstado, 1), varUsuarioCrea);
    SELECT LAST_INSERT_ID() AS PMIO_ID;

  ELSEIF varSentencia = 'SELECT_PROM_PRODUCTO' THEN
    SELECT d.DPR_ID, d.DPR_PRU_ID AS PRU_ID, d.DPR_PTJE_DESCUENTO, pr.PRD_DESCRIPCION AS PRD_NOMBRE,
           IFNULL(d.DPR_PPC_ID, 0) AS PPC_ID, IFNULL(pc.PPC_COSTO, 0) AS COST, d.DPR_FACTOR AS PRU_FACTOR
      FROM detalle_promocion d
      JOIN producto_unidad u ON u.PRU_ID = d.DPR_PRU_ID
      JOIN producto pr ON pr.PRD_ID = u.PRU_PRD_ID
      LEFT JOIN precio_lote pc ON pc.PPC_ID = d.DPR_PPC_ID
     WHERE d.DPR_PRM_ID = intIdPromocion AND d.DPR_EMP_ID = intIdEmpresa AND d.DPR_ESTADO = 1
     ORDER BY d.DPR_ID;

  ELSEIF varSentencia = 'SELECT_PROM_PREMIO' THEN
    SELECT d.PMIO_ID, d.PMIO_PRU_ID AS PRU_ID, d.PMIO_PTJE_DESCUENTO, pr.PRD_DESCRIPCION AS PRD_NOMBRE,
           IFNULL(d.PMIO_PPC_ID, 0) AS PPC_ID, IFNULL(pc.PPC_COSTO, 0) AS COST, d.PMIO_FACTOR AS PRU_FACTOR
      FROM premio_promocion d
      JOIN producto_unidad u ON u.PRU_ID = d.PMIO_PRU_ID
      JOIN producto pr ON pr.PRD_ID = u.PRU_PRD_ID
      LEFT JOIN precio_lote pc ON pc.PPC_ID = d.PMIO_PPC_ID
     WHERE d.PMIO_PRM_ID = intIdPromocion AND d.PMIO_EMP_ID = intIdEmpresa AND d.PMIO_ESTADO = 1
     ORDER BY d.PMIO_ID;

  ELSEIF varSentencia = 'UPDATE_PROMOCION_PRODUCTO_TODOS' THEN
    UPDATE detalle_promocion
       SET DPR_ESTADO = 0, DPR_USUARIO_MODIFICA = varUsuarioCrea, DPR_FECHA_MODIFICA = NOW()
     WHERE DPR_PRM_ID = intIdPromocion AND DPR_ESTADO = 1;

  ELSEIF varSentencia = 'UPDATE_PROMOCION_BONIFICACION_TODOS' THEN
    UPDATE premio_promocion
       SET PMIO_ESTADO = 0, PMIO_USUARIO_MODIFICA = varUsuarioCrea, PMIO_FECHA_MODIFICA = NOW()
     WHERE PMIO_PRM_ID = intIdPromocion AND PMIO_ESTADO = 1;

  ELSEIF varSentencia = 'SELECT_PRODUCTO_PMP' THEN
    SELECT COUNT(DISTINCT p.PRM_ID) AS CANTIDAD
      FROM detalle_promocion d
      JOIN promocion p ON p.PRM_ID = d.DPR_PRM_ID
     WHERE d.DPR_PRU_ID = intIdProductounidad AND d.DPR_ESTADO = 1 AND p.PRM_ESTADO = 1;

  ELSEIF varSentencia = 'UPDATE_ESTADO' THEN
    UPDATE detalle_promocion
       SET DPR_ESTADO = 0, DPR_USUARIO_MODIFICA = varUsuarioModifica, DPR_FECHA_MODIFICA = NOW()
     WHERE DPR_PRU_ID = intIdProductounidad AND DPR_ESTADO = 1;

  ELSEIF varSentencia = 'SELECT_PRODUCTO' THEN
    SELECT pr.PRD_ID, u.PRU_ID, pr.PRD_DESCRIPCION, pr.PRD_DESCRIPCION AS PRD_NOMBRE, m.MAR_NOMBRE AS MAR_DESCRIPCION,
           pc.PPC_ID, IFNULL(pr.PRD_TER_ID, 0) AS TER_ID, t.TER_NOMBRE
      FROM producto_unidad u
      JOIN producto pr ON pr.PRD_ID = u.PRU_PRD_ID
      JOIN marca m ON m.MAR_ID = pr.PRD_MAR_ID
      JOIN precio_lote pc ON pc.PPC_PRU_ID = u.PRU_ID AND pc.PPC_EMP_ID = intIdEmpresa AND pc.PPC_ESTADO = 1
      LEFT JOIN tercero t ON t.TER_ID = pr.PRD_TER_ID
     WHERE (varValor IS NULL OR pr.PRD_CODIGO_BARRAS = varValor)
       AND (intIdEmpresaPadre IS NULL OR pr.PRD_EMP_ID = intIdEmpresaPadre)
       AND (intIdProductounidad IS NULL OR u.PRU_ID = intIdProductounidad)
       AND (intIdProductoPrecio IS NULL OR pc.PPC_ID = intIdProductoPrecio)
     ORDER BY u.PRU_ID, pc.PPC_ID;

  ELSEIF varSentencia IN ('SELECT PRODUCTO', 'SELECT_PRODUCTO_CONVENIO') THEN
    SELECT pr.PRD_ID, u.PRU_ID, pr.PRD_DESCRIPCION, m.MAR_NOMBRE AS MAR_DESCRIPCION, pc.PPC_ID,
           IFNULL(pr.PRD_TER_ID, 0) AS TER_ID, t.TER_NOMBRE
      FROM producto pr
      JOIN marca m ON m.MAR_ID = pr.PRD_MAR_ID
      JOIN producto_unidad u ON u.PRU_PRD_ID = pr.PRD_ID AND u.PRU_ESTADO = 1
      JOIN precio_lote pc ON pc.PPC_PRU_ID = u.PRU_ID AND pc.PPC_EMP_ID = intIdEmpresa AND pc.PPC_ESTADO = 1
      LEFT JOIN tercero t ON t.TER_ID = pr.PRD_TER_ID
     WHERE pr.PRD_EMP_ID = intIdEmpresaPadre AND pr.PRD_ESTADO = 1
       AND (varSentencia = 'SELECT PRODUCTO' OR u.PRU_FACTOR = 1)
       AND CASE varFiltro
             WHEN 'CODIGO' THEN pr.PRD_CODIGO = varValor
             WHEN 'NOMBRE' THEN pr.PRD_DESCRIPCION LIKE CONCAT('%', varValor, '%')
             WHEN 'BARRAS' THEN pr.PRD_CODIGO_BARRAS = varValor
             ELSE FALSE
           END
     ORDER BY pr.PRD_DESCRIPCION, u.PRU_ID, pc.PPC_ID;

  ELSEIF varSentencia = 'SELECT PROD' THEN
    SELECT pr.PRD_ID, u.PRU_ID, pr.PRD_DESCRIPCION, m.MAR_NOMBRE AS MAR_DESCRIPCION, pc.PPC_ID,
           IFNULL(pr.PRD_TER_ID, 0) AS TER_ID, t.TER_NOMBRE, pc.PPC_PVP AS PVP, pc.PPC_PTJE_DESCUENTO AS PTJE,
           pc.PPC_COSTO AS COST, udm.UDM_DESCRIPCION,
           (SELECT IFNULL(SUM(i.DEI_CANTIDAD_SALDO), 0) FROM detalle_inventario i
             WHERE i.DEI_PPC_ID = pc.PPC_ID AND i.DEI_EMP_ID = intIdEmpresa AND i.DEI_ESTADO = 1) AS STOCK
      FROM producto_unidad u
      JOIN producto pr ON pr.PRD_ID = u.PRU_PRD_ID
      JOIN marca m ON m.MAR_ID = pr.PRD_MAR_ID
      JOIN unidad_medida udm ON udm.UDM_ID = u.PRU_UDM_ID
      JOIN precio_lote pc ON pc.PPC_PRU_ID = u.PRU_ID AND pc.PPC_EMP_ID = intIdEmpresa
      LEFT JOIN tercero t ON t.TER_ID = pr.PRD_TER_ID
     WHERE u.PRU_ID = intIdProductounidad AND pc.PPC_ID = intIdProductoPrecio AND pr.PRD_EMP_ID = intIdEmpresaPadre;

  ELSEIF varSentencia = 'SELECT FACTOR' THEN
    SELECT u.PRU_FACTOR
      FROM producto_unidad u
     WHERE u.PRU_ID = intIdProductounidad
       AND EXISTS (SELECT 1 FROM precio_lote pc WHERE pc.PPC_PRU_ID = u.PRU_ID AND pc.PPC_EMP_ID = intIdEmpresa);

  ELSEIF varSentencia = 'SELECT PRODUCTO UNIDAD' THEN
    -- the product unit last priced in the company
    SELECT IFNULL(MAX(pc.PPC_PRU_ID), 0) AS PRU_ID
      FROM precio_lote pc
     WHERE pc.PPC_EMP_ID = intIdEmpresa AND pc.PPC_ESTADO = 1;

  ELSEIF varSentencia = 'SELECT_VENTAS_PROMO' THEN
    SELECT p.PRM_DESCRIPCION, dd.DDO_CANTIDAD, pr.PRD_DESCRIPCION, m.MAR_NOMBRE AS MAR_DESCRIPCION,
           doc.DOC_DOCUMENTO_REFERENCIA, t.TER_RAZONSOCIAL, t.TER_IDENTIFICACION,
           DATE_FORMAT(doc.DOC_FECHA, '%d/%m/%Y') AS DOC_FECHA
      FROM promocion p
      JOIN detalle_promocion d ON d.DPR_PRM_ID = p.PRM_ID AND d.DPR_ESTADO = 1
      JOIN detalle_documento dd ON dd.DDO_PRU_ID = d.DPR_PRU_ID
      JOIN documento doc ON doc.DOC_ID = dd.DDO_DOC_ID AND doc.DOC_EMP_ID = p.PRM_EMP_ID AND doc.DOC_ESTADO = 1
      JOIN producto_unidad u ON u.PRU_ID = dd.DDO_PRU_ID
      JOIN producto pr ON pr.PRD_ID = u.PRU_PRD_ID
      JOIN marca m ON m.MAR_ID = pr.PRD_MAR_ID
      JOIN tercero t ON t.TER_ID = doc.DOC_TER_ID
     WHERE p.PRM_ID = intIdPromocion
       AND doc.DOC_FECHA >= DATE(datFechaInicio) AND doc.DOC_FECHA < DATE(datFechaFin) + INTERVAL 1 DAY
       AND doc.DOC_FECHA >= DATE(p.PRM_FECHA_INICIO) AND doc.DOC_FECHA < DATE(p.PRM_FECHA_FIN) + INTERVAL 1 DAY
     ORDER BY doc.DOC_FECHA, dd.DDO_ID;
  END IF;
END $$
DELIMITER ;
