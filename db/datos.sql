-- Master rows that the library reads and never writes.

INSERT INTO tipo_promocion (TPO_ID, TPO_EMP_ID, TPO_DESCRIPCION, TPO_CODIGO, TPO_ESTADO) VALUES
  (1, 1, 'DESCUENTO POR PRODUCTO', 'DSC', 1),
  (2, 1, 'DESCUENTO POR MARCA', 'MRC', 1),
  (3, 1, 'PRODUCTO PREMIO', 'PRE', 0),
  (4, 2, 'DESCUENTO POR CATEGORIA', 'CAT', 1);
