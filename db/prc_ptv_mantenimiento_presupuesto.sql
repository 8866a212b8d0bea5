-- prc_ptv_mantenimiento_presupuesto: sellers' sales budgets (clsPresupuesto).
DELIMITER $$
DROP PROCEDURE IF EXISTS prc_ptv_mantenimiento_presupuesto $$
CREATE PROCEDURE prc_ptv_mantenimiento_presupuesto(
  IN varSentencia VARCHAR(100),
  IN intEmpID INT,
  IN intVendedorId INT,
  IN datFechaInicio DATETIME,
  IN datFechaHasta DATETIME,
  IN varPeriodo VARCHAR(20),
  IN decMonto DECIMAL(12,2),
  IN varUsuario VARCHAR(50),
  IN intEstado INT,
  IN intId INT
)
BEGIN
  IF varSentencia = 'INSERT' THEN
    INSERT INTO presupuesto (PRT_EMP_ID, PRT_TER_ID, PRT_FECHA_INI, PRT_FECHA_FIN, PRT_PERIODO, PRT_MONTO, PRT_USUARIO_CREA)
    VALUES (intEmpID, intVendedorId, datFechaInicio, datFechaHasta, varPeriodo, decMonto, varUsuario);
    SELECT LAST_INSERT_ID() AS PRT_ID;

  ELSEIF varSentencia = 'UPDATE' THEN
    UPDATE presupuesto
       SET PRT_FECHA_INI = datFechaInicio, PRT_FECHA_FIN = datFechaHasta, PRT_MONTO = decMonto, PRT_ESTADO = intEstado,
           PRT_PERIODO = varPeriodo, PRT_USUARIO_MODIFICA = varUsuario, PRT_FECHA_MODIFICA = NOW()
     WHERE PRT_ID = intId AND PRT_EMP_ID = intEmpID;

  ELSEIF varSentencia = 'SELECT' THEN
    SELECT p.PRT_ID, p.PRT_EMP_ID AS EMP_ID, p.PRT_TER_ID AS TER_ID, p.PRT_FECHA_INI, p.PRT_FECHA_FIN, p.PRT_MONTO,
           p.PRT_ESTADO, p.PRT_PERIODO
      FROM presupuesto p
     WHERE p.PRT_ID = intId AND p.PRT_EMP_ID = intEmpID;

  ELSEIF varSentencia = 'SELECT_COMBO' THEN
    SELECT p.PRT_ID, CONCAT(p.PRT_PERIODO, ' - ', FORMAT(p.PRT_MONTO, 2)) AS PRT_DESCRIPCION, p.PRT_FECHA_INI
      FROM presupuesto p
     WHERE p.PRT_EMP_ID = intEmpID AND p.PRT_TER_ID = intVendedorId AND p.PRT_ESTADO = 1
     ORDER BY p.PRT_FECHA_INI;

  ELSEIF varSentencia = 'SELECT_GRAFICO' THEN
    -- the seller's sales per day within the budget's period (each sale once, however many budgets cover its day)
    SELECT DATE_FORMAT(DATE(d.DOC_FECHA), '%d/%m/%Y') AS DDO_FECHA_CREA, SUM(dd.DDO_VALOR_NETO) AS DDO_VALOR_NETO
      FROM documento d
      JOIN detalle_documento dd ON dd.DDO_DOC_ID = d.DOC_ID
     WHERE d.DOC_ESTADO = 1 AND EXISTS (
           SELECT 1 FROM presupuesto p
            WHERE p.PRT_EMP_ID = intEmpID AND d.DOC_EMP_ID = p.PRT_EMP_ID AND d.DOC_VENDEDOR_ID = p.PRT_TER_ID
              AND d.DOC_FECHA >= p.PRT_FECHA_INI AND d.DOC_FECHA < p.PRT_FECHA_FIN + INTERVAL 1 DAY
              AND IF(intId IS NULL OR intId = 0, p.PRT_TER_ID = intVendedorId AND p.PRT_PERIODO = varPeriodo, p.PRT_ID = intId))
     GROUP BY DATE(d.DOC_FECHA)
     ORDER BY DATE(d.DOC_FECHA);
  END IF;
END $$
DELIMITER ;
