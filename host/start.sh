#!/usr/bin/env bash
# Starts the replacement app service on 127.0.0.1 and the host (the app on the stand-in device) against it;
# the host reads its commands from standard input.
set -e
cd "$(dirname "$0")/.."
PORT=${PORT:-5080}
dotnet build stubs/AppService/AppService.csproj -v q -nologo >&2
dotnet build host/Host.csproj -v q -nologo >&2
dotnet stubs/AppService/bin/Debug/net10.0/AppService.dll --urls "http://127.0.0.1:$PORT" >/dev/null &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
until curl -s -o /dev/null "http://127.0.0.1:$PORT/"; do sleep 0.2; done
export APP_SERVICE_URL="http://127.0.0.1:$PORT"
export GEOCODER_URL="http://127.0.0.1:$PORT/maps/api/geocode/xml"
dotnet host/bin/Debug/net10.0/SyteRo.Host.dll
