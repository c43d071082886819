#!/usr/bin/env bash
# Starts what the start and the tests need, stand-ins for the app's server side: MariaDB with
# db/calsazo_giant.sql, and the replacement backend (stubs/Backend) on 127.0.0.1:8085 with its files in
# stubs/Backend/files. Installs MariaDB when it is missing. Safe to run again.
set -euo pipefail
cd "$(dirname "$0")/.."
if ! command -v mysqld >/dev/null && ! command -v mariadbd >/dev/null; then
	apt-get update -qq
	DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
fi
if ! mysqladmin ping --silent 2>/dev/null; then
	service mariadb start >/dev/null
fi
mysql -uroot < db/calsazo_giant.sql
answers () { curl -s -o /dev/null http://127.0.0.1:8085/giant/; }
if ! answers; then
	dotnet build stubs/Backend -nologo -v q >/dev/null
	mkdir -p stubs/Backend/files
	nohup dotnet stubs/Backend/bin/Debug/net10.0/Backend.dll --urls http://127.0.0.1:8085 --files "$PWD/stubs/Backend/files" >stubs/Backend/files/backend.log 2>&1 &
	for i in $(seq 60); do answers && break; sleep 1; done
	answers
fi
echo "backend on 127.0.0.1:8085, MariaDB running"
