#!/usr/bin/env bash
# Starts the ERP server's replacement on 127.0.0.1, then the app in the console host; the server stops when the app quits.
set -e
cd "$(dirname "$0")/.."
PORT="${ERP_PORT:-5080}"
dotnet build stubs/ErpServer/ErpServer.csproj -v q -nologo >/dev/null
dotnet build examples/Android.csproj -v q -nologo >/dev/null
dotnet stubs/ErpServer/bin/Debug/net10.0/ErpServer.dll --urls "http://127.0.0.1:$PORT" &
SUNUCU=$!
trap 'kill $SUNUCU 2>/dev/null' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; do sleep 0.2; done
ERP_SERVER_URL="http://127.0.0.1:$PORT" dotnet examples/bin/Debug/net10.0/ERP_app.Android.dll
