#!/bin/bash
# Builds everything, starts the two stand-ins (SQL Server, SO web services) on free ports, runs all
# tests under Mono and Xvfb, and stops the stand-ins again. Prints the xunit summary at the end.
set -e
ROOT="$(cd "$(dirname "$0")/.." && pwd)"
cd "$ROOT"
# One build at a time on this machine, when several runs start together.
flock /tmp/selronix-build.lock sh -c 'dotnet build -nologo -v q stubs/SqlServer && dotnet build -nologo -v q stubs/SevenOfficeApi && dotnet build -nologo -v q tests'

free_port() { python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1",0)); print(s.getsockname()[1])'; }
WORK="$(mktemp -d)"
PIDS=()
cleanup() { kill "${PIDS[@]}" 2>/dev/null || true; }
trap cleanup EXIT

export POS_TEST_PORT=$(free_port)
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll "$POS_TEST_PORT" "$WORK/pos" "$ROOT/SevenOffice_Sync_Service/sql/pos_schema.sql" > "$WORK/sqlserver.log" 2>&1 &
PIDS+=($!)
SO_PORT=$(free_port)
# The discount matrix is input to the SO stand-in: no call of the code saves one.
mkdir -p "$WORK/so" && cp tests/data/Discount.xml "$WORK/so/"
export SO_SERVICE_URL="http://127.0.0.1:$SO_PORT" SO_TEST_APPID=00000000-0000-0000-0000-000000000001 SO_TEST_USER=test@example.com SO_TEST_PASSWORD=secret
dotnet stubs/SevenOfficeApi/bin/Debug/net10.0/SevenOfficeApi.dll "$SO_PORT" "$WORK/so" "$SO_TEST_APPID" "$SO_TEST_USER" "$SO_TEST_PASSWORD" > "$WORK/so.log" 2>&1 &
PIDS+=($!)
Xvfb -displayfd 3 -screen 0 1024x768x24 3> "$WORK/display" > /dev/null 2>&1 &
PIDS+=($!)
for i in $(seq 50); do [ -s "$WORK/display" ] && break; sleep 0.2; done
export DISPLAY=:$(cat "$WORK/display") MONO_IOMAP=all
for port in $POS_TEST_PORT $SO_PORT; do
  for i in $(seq 50); do (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
done

# The service's c:\ and C:\ paths land under the working folder (see README), which the runner sets to
# the tests' own folder.
RUN="$ROOT/tests/bin/Debug/net48"
mkdir -p "$RUN/c:/Selronix/Selronix SevenOffice Synchronization/Files" "$RUN/c:/Selronix/Selronix SevenOffice Synchronization/SO_Files"
ln -sfn c: "$RUN/C:"
env "PROGRAMFILES(X86)=$WORK/pf" mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe "$ROOT/tests/bin/Debug/net48/Tests.dll" -noshadow "$@"
