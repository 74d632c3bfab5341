#!/bin/bash
# Starts the program as a user does: the private MariaDB instance and the PLC stand-in when they are not
# running, then ABSApp.exe from its output folder under Mono (builds first when it is not built).
set -e
cd "$(dirname "$0")/.."
[ -f 003_ABSApp/bin/Debug/net48/ABSApp.exe ] || dotnet build ABSApp.slnx -nologo -v q
bash scripts/db-start.sh
if ! (exec 3<>/dev/tcp/127.0.0.1/5002) 2>/dev/null; then
  nohup mono stubs/PlcStub/bin/Debug/net48/PlcStub.exe 5002 9600 >"${TMPDIR:-/tmp}/plcstub.log" 2>&1 &
  sleep 1
fi
cd 003_ABSApp/bin/Debug/net48
MONO_IOMAP=all exec mono ABSApp.exe
