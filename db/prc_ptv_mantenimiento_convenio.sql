-- prc_ptv_mantenimiento_convenio: agreements (clsConvenio), their beneficiaries' balances (clsSaldo) and the sales
-- made under them (clsReporteConvenio).
DELIMITER $$
DROP PROCEDURE IF EXISTS prc_ptv_mantenimiento_convenio $$
CREATE PROCEDURE prc_ptv_mantenimiento_convenio(
  IN varSentencia VARCHAR(100),
  IN datFechaIni DATETIME,
  IN datFechaFin DATETIME,
  IN intEstado INT,
  IN intTipoId INT,
  IN intClienteId INT,
  IN intEmpId INT,
  IN intId INT,
  IN decPorcEmp DECIMAL(7,4),
  IN decPorcCli DECIMAL(7,4),
  IN intDiasPlazo INT,
  IN varUsuario VARCHAR(50),
  IN varDescripcion VARCHAR(200),
  IN datFechaCorte DATETIME,
  IN intBrokerId INT,
  IN intFlagDsctPrd INT,
  IN intTipoDescuento INT,
  IN decDescuento DECIMAL(12,4),
  IN decMontoFijo DECIMAL(12,4),
  IN intTipoFijo INT,
  IN intTipoCliFijo INT,
  IN varDiagnostico VARCHAR(200),
  IN varDocumento VARCHAR(200),
  IN intFlagReceta INT,
  IN intTipoSaldo INT,
  IN decDescuentoBenef DECIMAL(12,4),
  IN decDescuentoEmpr DECIMAL(12,4),
  IN varTipoCXC VARCHAR(20),
  IN intUltimo INT,
  IN decCupo DECIMAL(12,2),
  IN decSaldo DECIMAL(12,2)
)
BEGIN
  DECLARE intFilas INT;

  IF varSentencia IN ('SELECT', 'SELECT CONV CLI') THEN
    SELECT c.CNV_TCO_ID AS TCO_ID, c.CNV_ID, c.CNV_TER_ID AS TER_ID, c.CNV_EMP_ID, c.CNV_PTJE_CLI, c.CNV_PTJE_EMP,
           c.CNV_FECHA_INICIO, c.CNV_FECHA_FIN, c.CNV_PLAZO_DIAS, c.CNV_ESTADO, c.CNV_USUARIO_CREA, c.CNV_FECHA_CREA,
           c.CNV_USUARIO_MODIFICA, c.CNV_FECHA_MODIFICA, t.TER_IDENTIFICACION AS TER_IDENT, c.CNV_DESCRIPCION,
           c.CNV_FLAG_PAGADO, COUNT(s.SCN_ID) AS CNV_COUNT_SALDO, IFNULL(SUM(s.SCN_CUPO), 0) AS CNV_SUM_CUPO,
           c.CNV_FECHA_CORTE, c.CNV_BRK_ID, c.CNV_FLAG_DSCT_PRD, c.CNV_TIPO_DESCUENTO, c.CNV_TIPO_FIJO,
           c.CNV_TIPO_CLI_FIJO, c.CNV_FLAG_RECETA, c.CNV_DIAGNOSTICO, c.CNV_DOCUMENTOS, c.CNV_VALOR_DESCUENTO,
           c.CNV_VALOR_FIJO, b.BRK_NOMBRE, c.CNV_FLAG_TIPO_SALDO, c.CNV_VALOR_DESCUENTO_BENEFICIARIO,
           c.CNV_VALOR_DESCUENTO_EMPRESA, c.CNV_TIPO_CXC
      FROM convenio c
      JOIN tercero t ON t.TER_ID = c.CNV_TER_ID
      LEFT JOIN broker b ON b.BRK_ID = c.CNV_BRK_ID
      LEFT JOIN saldo_convenio s ON s.SCN_CNV_ID = c.CNV_ID AND s.SCN_ESTADO = 1
     WHERE IF(varSentencia = 'SELECT',
              (datFechaIni IS NULL OR c.CNV_FECHA_FIN >= datFechaIni)
              AND (datFechaFin IS NULL OR c.CNV_FECHA_INICIO <= datFechaFin)
              AND (intEstado IS NULL OR c.CNV_ESTADO = intEstado)
              AND (intTipoId IS NULL OR c.CNV_TCO_ID = intTipoId)
              AND (intClienteId IS NULL OR c.CNV_TER_ID = intClienteId),
              -- the active agreements under which the client buys: as the agreement's client or as a beneficiary
              c.CNV_EMP_ID = intEmpId AND c.CNV_ESTADO = 1
              AND (c.CNV_TER_ID = intClienteId OR EXISTS (SELECT 1 FROM saldo_convenio b2 WHERE b2.SCN_CNV_ID = c.CNV_ID
                                                             AND b2.SCN_TER_ID = intClienteId AND b2.SCN_ESTADO = 1)))
     GROUP BY c.CNV_ID
     ORDER BY c.CNV_ID;

  ELSEIF varSentencia = 'SELECT_CONV_PENDIENTES' THEN
    -- active agreements past their cut-off date that are not paid yet
    SELECT c.CNV_ID, c.CNV_TCO_ID AS TCO_ID, t.TER_IDENTIFICACION AS TER_IDENT, c.CNV_DESCRIPCION, c.CNV_FECHA_CORTE,
           c.CNV_PLAZO_DIAS, b.BRK_NOMBRE, c.CNV_PTJE_CLI, c.CNV_PTJE_EMP
      FROM convenio c
      JOIN tercero t ON t.TER_ID = c.CNV_TER_ID
      LEFT JOIN broker b ON b.BRK_ID = c.CNV_BRK_ID
     WHERE c.CNV_EMP_ID = intEmpId AND c.CNV_ESTADO = 1 AND c.CNV_FLAG_PAGADO = 0 AND c.CNV_FECHA_CORTE <= NOW()
     ORDER BY c.CNV_FECHA_CORTE;

  ELSEIF varSentencia = 'SELECT_TER_ACTIVOS' THEN
    SELECT DISTINCT t.TER_ID, t.TER_RAZONSOCIAL
      FROM convenio c JOIN tercero t ON t.TER_ID = c.CNV_TER_ID
     WHERE c.CNV_EMP_ID = intEmpId AND c.CNV_ESTADO = 1
     ORDER BY t.TER_RAZONSOCIAL;

  ELSEIF varSentencia = 'SELECT_CUPO_MENSUAL' THEN
    SELECT IFNULL(SUM(s.SCN_CUPO), 0) AS CUPO FROM saldo_convenio s WHERE s.SCN_CNV_ID = intId AND s.SCN_ESTADO = 1;

  ELSEIF varSentencia = 'SELECT_HISTORY_CONVENIO' THEN
    SELECT COUNT(*) AS VENTAS FROM documento d WHERE d.DOC_CNV_ID = intId;

  ELSEIF varSentencia = 'DELETE_CONVENIO' THEN
    -- only an agreement that no sale used
    IF NOT EXISTS (SELECT 1 FROM documento d WHERE d.DOC_CNV_ID = intId) THEN
      DELETE FROM saldo_convenio WHERE SCN_CNV_ID = intId;
      DELETE FROM comercial_producto WHERE CPR_CNV_ID = intId;
      DELETE FROM convenio WHERE CNV_ID = intId;
      SELECT ROW_COUNT() AS FILAS;
    ELSE
      SELECT 0 AS FILAS;
    END IF;

  ELSEIF varSentencia = 'INSERT' THEN
    INSERT INTO convenio (CNV_EMP_ID, CNV_TER_ID, CNV_TCO_ID, CNV_BRK_ID, CNV_DESCRIPCION, CNV_PTJE_EMP, CNV_PTJE_CLI, CNV_PLAZO_DIAS,
                          CNV_FECHA_INICIO, CNV_FECHA_FIN, CNV_FECHA_CORTE, CNV_FLAG_DSCT_PRD, CNV_TIPO_DESCUENTO, CNV_VALOR_DESCUENTO,
                          CNV_VALOR_FIJO, CNV_TIPO_FIJO, CNV_TIPO_CLI_FIJO, CNV_DIAGNOSTICO, CNV_DOCUMENTOS, CNV_FLAG_RECETA,
                          CNV_FLAG_TIPO_SALDO, CNV_VALOR_DESCUENTO_BENEFICIARIO, CNV_VALOR_DESCUENTO_EMPRESA, CNV_TIPO_CXC,
                          CNV_ESTADO, CNV_USUARIO_CREA, CNV_FECHA_MODIFICA)
    VALUES (intEmpId, intClienteId, intTipoId, intBrokerId, varDescripcion, decPorcEmp, decPorcCli, intDiasPlazo,
            datFechaIni, datFechaFin, datFechaCorte, intFlagDsctPrd, intTipoDescuento, decDescuento,
            decMontoFijo, intTipoFijo, intTipoCliFijo, varDiagnostico, varDocumento, intFlagReceta,
            intTipoSaldo, decDescuentoBenef, decDescuentoEmpr, varTipoCXC, intEstado, varUsuario, NOW());
    SELECT LAST_INSERT_ID() AS CNV_ID;

  ELSEIF varSentencia = 'UPDATE' THEN
    UPDATE convenio
       SET CNV_TER_ID = intClienteId, CNV_TCO_ID = intTipoId, CNV_BRK_ID = intBrokerId, CNV_DESCRIPCION = varDescripcion,
           CNV_PTJE_EMP = decPorcEmp, CNV_PTJE_CLI = decPorcCli, CNV_PLAZO_DIAS = intDiasPlazo, CNV_FECHA_INICIO = datFechaIni,
           CNV_FECHA_FIN = datFechaFin, CNV_FECHA_CORTE = datFechaCorte, CNV_FLAG_DSCT_PRD = intFlagDsctPrd,
           CNV_TIPO_DESCUENTO = intTipoDescuento, CNV_VALOR_DESCUENTO = decDescuento, CNV_VALOR_FIJO = decMontoFijo,
           CNV_TIPO_FIJO = intTipoFijo, CNV_TIPO_CLI_FIJO = intTipoCliFijo, CNV_DIAGNOSTICO = varDiagnostico,
           CNV_DOCUMENTOS = varDocumento, CNV_FLAG_RECETA = intFlagReceta, CNV_FLAG_TIPO_SALDO = intTipoSaldo,
           CNV_VALOR_DESCUENTO_BENEFICIARIO = decDescuentoBenef, CNV_VALOR_DESCUENTO_EMPRESA = decDescuentoEmpr,
           CNV_TIPO_CXC = varTipoCXC, CNV_ESTADO = intEstado, CNV_USUARIO_MODIFICA = varUsuario, CNV_FECHA_MODIFICA = NOW()
     WHERE CNV_ID = intId AND CNV_EMP_ID = intEmpId;

  ELSEIF varSentencia = 'UPDATE_PRODUCTO_CNV' THEN
    -- the agreement's products are switched off before the screen saves the new set
    UPDATE comercial_producto
       SET CPR_ESTADO = 0, CPR_USUARIO_MODIFICA = varUsuario, CPR_FECHA_MODIFICA = NOW()
     WHERE CPR_CNV_ID = intId AND CPR_ESTADO = 1;
    SELECT ROW_COUNT() AS FILAS;

  ELSEIF varSentencia IN ('UPDATE_RESET_SALDOS', 'REINICIO_SALDO_CONV') THEN
    UPDATE saldo_convenio
       SET SCN_SALDO = SCN_CUPO, SCN_FECHA_PROCESO = NOW(), SCN_USUARIO_MODIFICA = varUsuario, SCN_FECHA_MODIFICA = NOW()
     WHERE SCN_CNV_ID = intId AND (intEmpId IS NULL OR SCN_EMP_ID = intEmpId);
    SET intFilas = ROW_COUNT();
    IF varSentencia = 'UPDATE_RESET_SALDOS' THEN
      SELECT intFilas AS FILAS;
    ELSE
      SELECT EXISTS (SELECT 1 FROM convenio c WHERE c.CNV_ID = intId AND c.CNV_EMP_ID = intEmpId) AS REINICIADO;
    END IF;

  ELSEIF varSentencia = 'UPDATE CARGA' THEN
    UPDATE saldo_convenio SET SCN_ESTADO_CARGA = 1 WHERE SCN_CNV_ID = intId AND SCN_EMP_ID = intEmpId;

  ELSEIF varSentencia IN ('SELECT SALDOS', 'SELECT SALDO') THEN
    SELECT s.SCN_ID, s.SCN_TER_ID AS TER_ID, s.SCN_CUPO, s.SCN_SALDO, s.SCN_ESTADO, s.SCN_USUARIO_CREA, s.SCN_FECHA_CREA,
           s.SCN_USUARIO_MODIFICA, s.SCN_FECHA_MODIFICA, s.SCN_FECHA_PROCESO, t.TER_IDENTIFICACION AS TER_IDENT
      FROM saldo_convenio s JOIN tercero t ON t.TER_ID = s.SCN_TER_ID
     WHERE s.SCN_EMP_ID = intEmpId AND s.SCN_CNV_ID = intId
       AND (varSentencia = 'SELECT SALDOS' OR s.SCN_TER_ID = intClienteId)
     ORDER BY s.SCN_ID;

  ELSEIF varSentencia = 'INSERT SALDO' THEN
    INSERT INTO saldo_convenio (SCN_CNV_ID, SCN_EMP_ID, SCN_TER_ID, SCN_CUPO, SCN_SALDO, SCN_ESTADO, SCN_USUARIO_CREA)
    VALUES (intId, intEmpId, intClienteId, decCupo, decSaldo, intEstado, varUsuario);
    SELECT LAST_INSERT_ID() AS SCN_ID;

  ELSEIF varSentencia = 'UDPATE SALDO' THEN
    -- the beneficiary's balance under the agreement takes the allowance, balance and state sent
    UPDATE saldo_convenio
       SET SCN_CUPO = decCupo, SCN_SALDO = decSaldo, SCN_ESTADO = intEstado, SCN_USUARIO_MODIFICA = varUsuario, SCN_FECHA_MODIFICA = NOW()
     WHERE SCN_EMP_ID = intEmpId AND SCN_CNV_ID = intId AND SCN_TER_ID = intClienteId;

  ELSEIF varSentencia = 'UPDATE ESTADO' THEN
    UPDATE saldo_convenio
       SET SCN_ESTADO = intEstado, SCN_CUPO = decCupo, SCN_USUARIO_MODIFICA = varUsuario, SCN_FECHA_MODIFICA = NOW()
     WHERE SCN_ID = intId AND SCN_EMP_ID = intEmpId;

  ELSEIF varSentencia IN ('SELECT_CONV_VENTAS_USUARIO', 'SELECT_CONV_VENTAS_DIAG') THEN
    -- each sales line under the agreement, split between what the company and the beneficiary pay
    SELECT DATE_FORMAT(d.DOC_FECHA, '%d/%m/%Y') AS FECHA, d.DOC_DOCUMENTO_REFERENCIA AS REFERENCIA,
           pr.PRD_DESCRIPCION AS PRODUCTO,
           ROUND(dd.DDO_VALOR_NETO * c.CNV_PTJE_CLI / 100, 2) AS MONTO_BEN,
           ROUND(dd.DDO_VALOR_NETO * c.CNV_PTJE_EMP / 100, 2) AS MONTO_EMPRESA,
           dd.DDO_VALOR_NETO AS MONTO_TOTAL, b.TER_RAZONSOCIAL AS BENEFICIARIO, b.TER_IDENTIFICACION AS IDENTIFICACION,
           d.DOC_PACIENTE AS PACIENTE, CONCAT(ROUND(c.CNV_PTJE_EMP, 2), '%') AS COBERTURA, b.TER_TELEFONO AS TELEFONO,
           DATE_FORMAT(d.DOC_FECHA, '%H:%i') AS HORA, b.TER_CIUDAD AS CIUDAD, g.DIA_CODIGO AS DIAG_CODIGO,
           g.DIA_DESCRIPCION AS DIAGNOSTICO, k.BRK_NOMBRE, pr.PRD_PRINCIPIO AS PRINCIPIO, dd.DDO_CANTIDAD AS CANTIDAD,
           dd.DDO_PRECIO AS PRECIO_UNITARIO
      FROM documento d
      JOIN convenio c ON c.CNV_ID = d.DOC_CNV_ID
      JOIN detalle_documento dd ON dd.DDO_DOC_ID = d.DOC_ID
      JOIN producto_unidad u ON u.PRU_ID = dd.DDO_PRU_ID
      JOIN producto pr ON pr.PRD_ID = u.PRU_PRD_ID
      LEFT JOIN tercero b ON b.TER_ID = d.DOC_BEN_ID
      LEFT JOIN diagnostico g ON g.DIA_ID = d.DOC_DIA_ID
      LEFT JOIN broker k ON k.BRK_ID = c.CNV_BRK_ID
     WHERE d.DOC_CNV_ID = intId
       AND (datFechaIni IS NULL OR d.DOC_FECHA >= DATE(datFechaIni))
       AND (datFechaFin IS NULL OR d.DOC_FECHA < DATE(datFechaFin) + INTERVAL 1 DAY)
       AND IF(varSentencia = 'SELECT_CONV_VENTAS_USUARIO',
              varUsuario IS NULL OR d.DOC_USUARIO = varUsuario,
              (intEstado IS NULL OR d.DOC_ESTADO = intEstado)
              -- intUltimo = 1: only each beneficiary's last sale in the period, of the state asked for
              AND (IFNULL(intUltimo, 0) = 0 OR d.DOC_FECHA = (SELECT MAX(d2.DOC_FECHA) FROM documento d2
                                                              WHERE d2.DOC_CNV_ID = d.DOC_CNV_ID AND d2.DOC_BEN_ID = d.DOC_BEN_ID
                                                                AND (intEstado IS NULL OR d2.DOC_ESTADO = intEstado)
                                                                AND (datFechaIni IS NULL OR d2.DOC_FECHA >= DATE(datFechaIni))
                                                                AND (datFechaFin IS NULL OR d2.DOC_FECHA < DATE(datFechaFin) + INTERVAL 1 DAY))))
     ORDER BY d.DOC_FECHA, dd.DDO_ID;
  END IF;
END $$
DELIMITER ;
