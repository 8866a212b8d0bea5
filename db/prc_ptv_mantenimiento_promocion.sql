-- prc_ptv_mantenimiento_promocion: promotions, their products and prizes, product look-ups (clsPromocion,
-- clsTipoPromocion, clsRepVentasPromo, clsProducto).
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
  END IF;
END $$
DELIMITER ;
