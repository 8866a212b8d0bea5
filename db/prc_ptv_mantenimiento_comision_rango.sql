-- prc_ptv_mantenimiento_comision_rango: the sales-amount ranges of a commission plan (clsRango).
DELIMITER $$
DROP PROCEDURE IF EXISTS prc_ptv_mantenimiento_comision_rango $$
CREATE PROCEDURE prc_ptv_mantenimiento_comision_rango(
  IN varSentencia VARCHAR(100),
  IN intEmpId INT,
  IN intComisionId INT,
  IN intId INT,
  IN varTipoRango VARCHAR(20),
  IN decMontoDesde DECIMAL(12,2),
  IN decMontoHasta DECIMAL(12,2),
  IN decMontoComision DECIMAL(12,4),
  IN intEstado INT,
  IN varUsuario VARCHAR(50),
  IN varDescripcion VARCHAR(100)
)
BEGIN
  IF varSentencia = 'SELECT' THEN
    SELECT r.RNG_ID, r.RNG_CMN_ID AS CMN_ID, r.RNG_EMP_ID AS EMP_ID, r.RNG_DESCRIPCION, r.RNG_TIPO_RANGO, r.RNG_MONTO_DESDE,
           r.RNG_MONTO_HASTA, r.RNG_COMISION, r.RNG_ESTADO, r.RNG_USUARIO_CREA, r.RNG_FECHA_CREA, r.RNG_USUARIO_MODIFICA,
           r.RNG_FECHA_MODIFICA
      FROM rango r
     WHERE r.RNG_EMP_ID = intEmpId AND r.RNG_CMN_ID = intComisionId
     ORDER BY r.RNG_MONTO_DESDE;

  ELSEIF varSentencia = 'INSERT' THEN
    INSERT INTO rango (RNG_CMN_ID, RNG_EMP_ID, RNG_DESCRIPCION, RNG_TIPO_RANGO, RNG_MONTO_DESDE, RNG_MONTO_HASTA, RNG_COMISION,
                       RNG_ESTADO, RNG_USUARIO_CREA)
    VALUES (intComisionId, intEmpId, varDescripcion, varTipoRango, decMontoDesde, decMontoHasta, decMontoComision,
            IFNULL(intEstado, 1), varUsuario);
    SELECT LAST_INSERT_ID() AS RNG_ID;

  ELSEIF varSentencia = 'UPDATE' THEN
    UPDATE rango
       SET RNG_DESCRIPCION = varDescripcion, RNG_TIPO_RANGO = varTipoRango, RNG_MONTO_DESDE = decMontoDesde,
           RNG_MONTO_HASTA = decMontoHasta, RNG_COMISION = decMontoComision, RNG_ESTADO = intEstado,
           RNG_USUARIO_MODIFICA = varUsuario, RNG_FECHA_MODIFICA = NOW()
     WHERE RNG_ID = intId AND RNG_EMP_ID = intEmpId;
  END IF;
END $$
DELIMITER ;
