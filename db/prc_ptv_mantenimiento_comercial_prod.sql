-- prc_ptv_mantenimiento_comercial_prod: the products of an agreement or of a commission plan (clsComercialProducto).
-- The caller passes the sentencia; accepted, for an agreement's products (intConvenioId):
--   'SELECT_PRODUCTOS_CONVENIO', 'EXISTE_PRODUCTO_CONVENIO', 'INSERT_PRODUCTO_CONVENIO', 'UPDATE_ESTADO_CONVENIO';
-- for a commission plan's products (intComisionId):
--   'SELECT_PRODUCTOS_COMISION', 'EXISTE_PRODUCTO_COMISION', 'INSERT_PRODUCTO_COMISION', 'UPDATE_ESTADO_COMISION';
-- and 'UPDATE_PORCENTAJE_DSCTO' for either.
DELIMITER $$
DROP PROCEDURE IF EXISTS prc_ptv_mantenimiento_comercial_prod $$
CREATE PROCEDURE prc_ptv_mantenimiento_comercial_prod(
  IN varSentencia VARCHAR(100),
  IN intEmpId INT,
  IN intConvenioId INT,
  IN intComisionId INT,
  IN decPorcentajeDscto DECIMAL(12,4),
  IN varUsuario VARCHAR(50),
  IN intId INT,
  IN intProductoId INT,
  IN intEstado INT
)
BEGIN
  DECLARE blnConvenio BOOLEAN DEFAULT varSentencia LIKE '%CONVENIO';

  IF varSentencia IN ('SELECT_PRODUCTOS_CONVENIO', 'SELECT_PRODUCTOS_COMISION') THEN
    SELECT c.CPR_ID AS ID, IF(blnConvenio, c.CPR_CNV_ID, c.CPR_CMN_ID) AS HDR_ID, c.CPR_PRD_ID AS PRD_ID, c.CPR_EMP_ID AS EMP_ID,
           c.CPR_ESTADO AS ESTADO, c.CPR_USUARIO_CREA AS USUARIO_CREA, c.CPR_FECHA_CREA AS FECHA_CREA,
           c.CPR_USUARIO_MODIFICA AS USUARIO_MODIFICA, c.CPR_FECHA_MODIFICA AS FECHA_MODIFICA,
           p.PRD_DESCRIPCION AS PRD_NOMBRE, c.CPR_PORCENTAJE_DSCTO
      FROM comercial_producto c JOIN producto p ON p.PRD_ID = c.CPR_PRD_ID
     WHERE c.CPR_EMP_ID = intEmpId AND c.CPR_ESTADO = 1
       AND IF(blnConvenio, c.CPR_CNV_ID = intConvenioId, c.CPR_CMN_ID = intComisionId)
     ORDER BY p.PRD_DESCRIPCION;

  ELSEIF varSentencia IN ('EXISTE_PRODUCTO_CONVENIO', 'EXISTE_PRODUCTO_COMISION') THEN
    SELECT COUNT(*) AS CANTIDAD
      FROM comercial_producto c
     WHERE c.CPR_EMP_ID = intEmpId AND c.CPR_PRD_ID = intProductoId AND c.CPR_ESTADO = 1
       AND IF(blnConvenio, c.CPR_CNV_ID = intConvenioId, c.CPR_CMN_ID = intComisionId);

  ELSEIF varSentencia IN ('INSERT_PRODUCTO_CONVENIO', 'INSERT_PRODUCTO_COMISION') THEN
    INSERT INTO comercial_producto (CPR_EMP_ID, CPR_CNV_ID, CPR_CMN_ID, CPR_PRD_ID, CPR_PORCENTAJE_DSCTO, CPR_USUARIO_CREA)
    VALUES (intEmpId, IF(blnConvenio, intConvenioId, NULL), IF(blnConvenio, NULL, intComisionId), intProductoId,
            IFNULL(decPorcentajeDscto, 0), varUsuario);
    SELECT LAST_INSERT_ID() AS CPR_ID;

  ELSEIF varSentencia IN ('UPDATE_ESTADO_CONVENIO', 'UPDATE_ESTADO_COMISION') THEN
    UPDATE comercial_producto
       SET CPR_ESTADO = intEstado, CPR_USUARIO_MODIFICA = varUsuario, CPR_FECHA_MODIFICA = NOW()
     WHERE CPR_ID = intId AND CPR_EMP_ID = intEmpId AND IF(blnConvenio, CPR_CNV_ID IS NOT NULL, CPR_CMN_ID IS NOT NULL);

  ELSEIF varSentencia = 'UPDATE_PORCENTAJE_DSCTO' THEN
    UPDATE comercial_producto
       SET CPR_PORCENTAJE_DSCTO = decPorcentajeDscto, CPR_USUARIO_MODIFICA = varUsuario, CPR_FECHA_MODIFICA = NOW()
     WHERE CPR_ID = intId;
  END IF;
END $$
DELIMITER ;
