#!/usr/bin/env bash
# Starts the hospital server stand-in (stubs/HospitalServer, data kept in ./data) and then the program.
set -e
cd "$(dirname "$0")"
dotnet build NurEmrMaintain.sln -v q -nologo
dotnet stubs/HospitalServer/bin/Debug/net10.0/HospitalServer.dll --urls http://127.0.0.1:8765 --DataFolder "$PWD/data" &
server=$!
trap 'kill $server' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/8765) 2>/dev/null; do sleep 0.5; done
cd src/bin/Debug/net48
LANG=zh_CN.UTF-8 MONO_IOMAP=all mono NurEmrMaintain.exe
