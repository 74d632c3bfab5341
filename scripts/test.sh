#!/bin/bash
# Installs what is missing from Debian's packages, builds everything and runs the tests.
set -e
cd "$(dirname "$0")/.."
need=""
for p in mono-devel xvfb xauth mariadb-server fonts-wqy-microhei; do dpkg -s $p >/dev/null 2>&1 || need="$need $p"; done
if [ -n "$need" ]; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi
bash scripts/db-start.sh
dotnet build ABSApp.slnx -nologo -v q
export MONO_IOMAP=all
xvfb-run -a dotnet test tests/PlatingTests/PlatingTests.csproj --no-build -nologo
