-- prc_ptv_mantenimiento_comision: commission plans (clsComision), their calculation and reports (clsReporteComision).
-- A plan's period starts at its effective date, then at the end of its last calculated period, and lasts PER_MESES
-- months; the plan is due once that period has ended (FECHA_PROX_PROCESO).

-- Every sales line of each plan's products.
CREATE OR REPLACE VIEW vw_ventas_comision AS
SELECT c.CMN_ID, d.DOC_FECHA, pr.PRD_ID, dd.DDO_VALOR_NETO
  FROM comision c
  JOIN documento d ON d.DOC_EMP_ID = c.CMN_EMP_ID AND d.DOC_ESTADO = 1
  JOIN detalle_documento dd ON dd.DDO_DOC_ID = d.DOC_ID
  JOIN producto_unidad u ON u.PRU_ID = dd.DDO_PRU_ID
  JOIN producto pr ON pr.PRD_ID = u.PRU_PRD_ID
 WHERE IF(c.CMN_FLAG_PRODUCTO = 1,
          EXISTS (SELECT 1 FROM comercial_producto cp WHERE cp.CPR_CMN_ID = c.CMN_ID AND cp.CPR_PRD_ID = pr.PRD_ID AND cp.CPR_ESTADO = 1),
          IF(c.CMN_TIPO_COMISION = 2, pr.PRD_TER_ID = c.CMN_TER_ID, pr.PRD_MAR_ID = c.CMN_MAR_ID));

DELIMITER $$
DROP PROCEDURE IF EXISTS prc_ptv_mantenimiento_comision $$
CREATE PROCEDURE prc_ptv_mantenimiento_comision(
  IN varSentencia VARCHAR(100),
  IN intEmpId INT,
  IN intPeriodoId INT,
  IN intEstado INT,
  IN datFechaEfectiva DATETIME,
  IN datFechaHasta DATETIME,
  IN intTerceroId INT,
  IN intId INT,
  IN varDescripcion VARCHAR(200),
  IN intFlagProducto INT,
  IN varUsuario VARCHAR(50),
  IN intTipoComision INT,
  IN intMarcaId INT,
  IN intTerId INT
)
BEGIN
  IF varSentencia IN ('SELECT', 'SELECT_BY_ID') THEN
    SELECT c.CMN_ID, c.CMN_EMP_ID AS EMP_ID, c.CMN_PER_ID AS PER_ID, c.CMN_MAR_ID AS MAR_ID, c.CMN_TER_ID AS TER_ID,
           c.CMN_DESCRIPCION, c.CMN_FLAG_PRODUCTO, c.CMN_FECHA_EFECTIVA, c.CMN_ESTADO, c.CMN_USUARIO_CREA, c.CMN_FECHA_CREA,
           c.CMN_USUARIO_MODIFICA, c.CMN_FECHA_MODIFICA, c.CMN_TIPO_COMISION,
           IFNULL((SELECT MAX(k.CCT_FECHA_HASTA) FROM calculo_comision k WHERE k.CCT_CMN_ID = c.CMN_ID), c.CMN_FECHA_EFECTIVA)
             + INTERVAL p.PER_MESES MONTH AS FECHA_PROX_PROCESO
      FROM comision c JOIN periodo p ON p.PER_ID = c.CMN_PER_ID
     WHERE c.CMN_EMP_ID = intEmpId
       AND IF(varSentencia = 'SELECT_BY_ID', c.CMN_ID = intId,
              (intPeriodoId IS NULL OR c.CMN_PER_ID = intPeriodoId)
              AND (intEstado IS NULL OR c.CMN_ESTADO = intEstado)
              AND (datFechaEfectiva IS NULL OR c.CMN_FECHA_EFECTIVA >= datFechaEfectiva)
              AND (datFechaHasta IS NULL OR c.CMN_FECHA_EFECTIVA <= datFechaHasta))
     ORDER BY c.CMN_ID;

  ELSEIF varSentencia = 'SELECT_COMBO' THEN
    SELECT c.CMN_ID, c.CMN_DESCRIPCION
      FROM comision c
     WHERE c.CMN_EMP_ID = intEmpId AND c.CMN_ESTADO = 1 AND (intTerceroId IS NULL OR c.CMN_TER_ID = intTerceroId)
     ORDER BY c.CMN_DESCRIPCION;

  ELSEIF varSentencia = 'INSERT' THEN
    INSERT INTO comision (CMN_EMP_ID, CMN_PER_ID, CMN_MAR_ID, CMN_TER_ID, CMN_DESCRIPCION, CMN_FECHA_EFECTIVA, CMN_FLAG_PRODUCTO,
                          CMN_ESTADO, CMN_USUARIO_CREA, CMN_TIPO_COMISION)
    VALUES (intEmpId, intPeriodoId, intMarcaId, intTerceroId, varDescripcion, datFechaEfectiva, IFNULL(intFlagProducto, 0),
            IFNULL(intEstado, 1), varUsuario, IFNULL(intTipoComision, 1));
    SELECT LAST_INSERT_ID() AS CMN_ID;

  ELSEIF varSentencia = 'UPDATE' THEN
    UPDATE comision
       SET CMN_DESCRIPCION = varDescripcion, CMN_PER_ID = intPeriodoId, CMN_FECHA_EFECTIVA = datFechaEfectiva,
           CMN_FLAG_PRODUCTO = intFlagProducto, CMN_ESTADO = intEstado, CMN_TIPO_COMISION = intTipoComision,
           CMN_USUARIO_MODIFICA = varUsuario, CMN_FECHA_MODIFICA = NOW()
     WHERE CMN_ID = intId AND CMN_EMP_ID = intEmpId;

  ELSEIF varSentencia = 'SELECT_FECHA_PROCESO' THEN
    SELECT k.CCT_FECHA_PROCESO FROM calculo_comision k
     WHERE k.CCT_CMN_ID = intId AND k.CCT_EMP_ID = intEmpId
     ORDER BY k.CCT_FECHA_PROCESO;

  ELSEIF varSentencia = 'SELECT_PRODUCTO_MARCA' THEN
    SELECT p.PRD_ID FROM producto p WHERE p.PRD_MAR_ID = intMarcaId AND p.PRD_ESTADO = 1 ORDER BY p.PRD_ID;

  ELSEIF varSentencia = 'SELECT_PRODUCTO_PROV' THEN
    SELECT p.PRD_ID FROM producto p WHERE p.PRD_TER_ID = intTerceroId AND p.PRD_ESTADO = 1 ORDER BY p.PRD_ID;

  ELSEIF varSentencia = 'SELECT_CMN_PROD_VIGENTE' THEN
    -- the products chosen by the active plans that cover chosen products
    SELECT DISTINCT cp.CPR_PRD_ID AS PRD_ID
      FROM comision c JOIN comercial_producto cp ON cp.CPR_CMN_ID = c.CMN_ID AND cp.CPR_ESTADO = 1
     WHERE c.CMN_ESTADO = 1 AND c.CMN_FLAG_PRODUCTO = 1
     ORDER BY cp.CPR_PRD_ID;

  ELSEIF varSentencia = 'SELECT_CMN_TODOS' THEN
    -- the active plans that cover all the products of their brand or supplier
    SELECT c.CMN_ID FROM comision c WHERE c.CMN_ESTADO = 1 AND c.CMN_FLAG_PRODUCTO = 0 ORDER BY c.CMN_ID;

  ELSEIF varSentencia = 'SELECT_COMISION_VERIFICA' THEN
    -- one calculation for each active plan that is due; only its writes are counted (no SELECT ... INTO here)
    BEGIN
      DECLARE blnFin BOOLEAN DEFAULT FALSE;
      DECLARE intCmnId INT;
      DECLARE intCmnEmp INT;
      DECLARE datDesde DATETIME;
      DECLARE datHasta DATETIME;
      DECLARE decVentas DECIMAL(14,2);
      DECLARE decComision DECIMAL(14,4);
      DECLARE intRngId INT;
      DECLARE curPlanes CURSOR FOR
        SELECT c.CMN_ID, c.CMN_EMP_ID, x.DESDE, x.DESDE + INTERVAL p.PER_MESES MONTH
          FROM comision c
          JOIN periodo p ON p.PER_ID = c.CMN_PER_ID
          JOIN (SELECT c2.CMN_ID, IFNULL(MAX(k.CCT_FECHA_HASTA), c2.CMN_FECHA_EFECTIVA) AS DESDE
                  FROM comision c2 LEFT JOIN calculo_comision k ON k.CCT_CMN_ID = c2.CMN_ID
                 GROUP BY c2.CMN_ID, c2.CMN_FECHA_EFECTIVA) x ON x.CMN_ID = c.CMN_ID
         WHERE c.CMN_ESTADO = 1 AND x.DESDE + INTERVAL p.PER_MESES MONTH <= NOW();
      DECLARE CONTINUE HANDLER FOR NOT FOUND SET blnFin = TRUE;

      OPEN curPlanes;
      lazo: LOOP
        FETCH curPlanes INTO intCmnId, intCmnEmp, datDesde, datHasta;
        IF blnFin THEN LEAVE lazo; END IF;

        SET decVentas = (SELECT IFNULL(SUM(v.DDO_VALOR_NETO), 0) FROM vw_ventas_comision v
                          WHERE v.CMN_ID = intCmnId AND v.DOC_FECHA >= datDesde AND v.DOC_FECHA < datHasta);
        SET intRngId = (SELECT r.RNG_ID FROM rango r
                         WHERE r.RNG_CMN_ID = intCmnId AND r.RNG_ESTADO = 1 AND decVentas BETWEEN r.RNG_MONTO_DESDE AND r.RNG_MONTO_HASTA
                         ORDER BY r.RNG_MONTO_DESDE LIMIT 1);
        SET decComision = IFNULL((SELECT IF(r.RNG_TIPO_RANGO = 'VALOR', r.RNG_COMISION, decVentas * r.RNG_COMISION / 100)
                                    FROM rango r WHERE r.RNG_ID = intRngId), 0);

        INSERT INTO calculo_comision (CCT_CMN_ID, CCT_EMP_ID, CCT_RNG_ID, CCT_FECHA_PROCESO, CCT_FECHA_DESDE, CCT_FECHA_HASTA,
                                      CCT_MONTO_VENTAS, CCT_MONTO_COMISION)
        VALUES (intCmnId, intCmnEmp, intRngId, NOW(), datDesde, datHasta, decVentas, decComision);
        -- each product's share of the commission follows its share of the sales
        INSERT INTO detalle_calculo_comision (DCT_CCT_ID, DCT_PRD_ID, DCT_MONTO_VENTAS, DCT_MONTO_COMISION)
        SELECT LAST_INSERT_ID(), v.PRD_ID, SUM(v.DDO_VALOR_NETO), decComision * SUM(v.DDO_VALOR_NETO) / decVentas
          FROM vw_ventas_comision v
         WHERE v.CMN_ID = intCmnId AND v.DOC_FECHA >= datDesde AND v.DOC_FECHA < datHasta
         GROUP BY v.PRD_ID;
      END LOOP;
      CLOSE curPlanes;
    END;

  ELSEIF varSentencia IN ('REPORTE_COMISIONES_TOTAL', 'REPORTE_COMISIONES_DETALLE') THEN
    SELECT MAX(k.CCT_FECHA_PROCESO) AS CCT_FECHA_PROCESO, m.MAR_NOMBRE, t.TER_RAZONSOCIAL AS TER_DESCRIPCION,
           c.CMN_DESCRIPCION, pr.PRD_DESCRIPCION, SUM(dt.DCT_MONTO_VENTAS) AS DCT_MONTO_VENTAS,
           SUM(dt.DCT_MONTO_COMISION) AS DCT_MONTO_COMISION
      FROM calculo_comision k
      JOIN comision c ON c.CMN_ID = k.CCT_CMN_ID
      JOIN detalle_calculo_comision dt ON dt.DCT_CCT_ID = k.CCT_ID
      JOIN producto pr ON pr.PRD_ID = dt.DCT_PRD_ID
      JOIN marca m ON m.MAR_ID = pr.PRD_MAR_ID
      LEFT JOIN tercero t ON t.TER_ID = pr.PRD_TER_ID
     WHERE k.CCT_EMP_ID = intEmpId
       AND (intId IS NULL OR k.CCT_CMN_ID = intId)
       AND (intTerceroId IS NULL OR c.CMN_TER_ID = intTerceroId)
       AND (datFechaEfectiva IS NULL OR k.CCT_FECHA_PROCESO >= datFechaEfectiva)
       AND (intMarcaId IS NULL OR pr.PRD_MAR_ID = intMarcaId)
       AND (intTerId IS NULL OR pr.PRD_TER_ID = intTerId)
     -- the total adds up every calculation of a product; the detail keeps one row per calculation
     GROUP BY pr.PRD_ID, m.MAR_NOMBRE, t.TER_RAZONSOCIAL, c.CMN_DESCRIPCION,
              IF(varSentencia = 'REPORTE_COMISIONES_TOTAL', 0, k.CCT_ID)
     ORDER BY CCT_FECHA_PROCESO, pr.PRD_DESCRIPCION;
  END IF;
END $$
DELIMITER ;
