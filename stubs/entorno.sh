# Settings of the point of sale and of the SQL Server stand-in; read with: . stubs/entorno.sh
# Each one keeps a value already set in the environment.
export TDS_PUERTO="${TDS_PUERTO:-14330}"
export MARIADB_PUERTO="${MARIADB_PUERTO:-33306}"
export MARIADB_BASE="${MARIADB_BASE:-punto_venta}"
export MARIADB_CONEXION="${MARIADB_CONEXION:-Server=127.0.0.1;Port=$MARIADB_PUERTO;User ID=root;Password=}"
export BDD_PUNTO_VENTA="${BDD_PUNTO_VENTA:-Data Source=127.0.0.1,$TDS_PUERTO;Initial Catalog=$MARIADB_BASE;User ID=sa;Password=stand-in;Encrypt=false}"
export BDD_PUNTO_VENTA_WS="${BDD_PUNTO_VENTA_WS:-$BDD_PUNTO_VENTA}"
