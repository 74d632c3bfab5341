#!/bin/bash
# Starts the project's private MariaDB instance on 127.0.0.1:3306 when it is not running:
# its own data folder outside the repo ($ABSAPP_DBDIR, default ~/.absapp-mariadb), lower_case_table_names=1.
# Creates the databases plating (the program's) and plating_test (the tests') and their user when missing.
set -e
DIR=${ABSAPP_DBDIR:-$HOME/.absapp-mariadb}
SOCK=$DIR/mysqld.sock
if ! mariadb-admin --socket="$SOCK" ping >/dev/null 2>&1; then
  if [ ! -d "$DIR/data/mysql" ]; then
    mkdir -p "$DIR/data"
    mariadb-install-db --no-defaults --datadir="$DIR/data" --user="$(whoami)" >"$DIR/install.log" 2>&1
  fi
  nohup mariadbd --no-defaults --datadir="$DIR/data" --socket="$SOCK" --port=3306 --bind-address=127.0.0.1 \
    --lower-case-table-names=1 --character-set-server=utf8mb4 --pid-file="$DIR/mysqld.pid" --user="$(whoami)" \
    >"$DIR/mysqld.log" 2>&1 </dev/null &
  for i in $(seq 60); do mariadb-admin --socket="$SOCK" ping >/dev/null 2>&1 && break; sleep 0.5; done
fi
mariadb --socket="$SOCK" -uroot <<'SQL'
CREATE DATABASE IF NOT EXISTS plating DEFAULT CHARACTER SET utf8mb4;
CREATE DATABASE IF NOT EXISTS plating_test DEFAULT CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'plating'@'127.0.0.1' IDENTIFIED BY 'plating';
GRANT ALL ON plating.* TO 'plating'@'127.0.0.1';
GRANT ALL ON plating_test.* TO 'plating'@'127.0.0.1';
SQL
