#!/usr/bin/env bash
# Starts the game server's stand-in on 127.0.0.1:8765 with its shipped replies, and the game
# (example/) pointed at it through GAME_SERVER_URL; the game reads its commands from standard input.
cd "$(dirname "$0")" || exit 1
dotnet build example -v q --nologo >/dev/null && dotnet build stubs/server -v q --nologo >/dev/null || { echo "the build failed: dotnet build example"; exit 1; }
dotnet stubs/server/bin/Debug/net10.0/Server.dll stubs/server/data 8765 &
server=$!
trap 'kill $server' EXIT
until (echo > /dev/tcp/127.0.0.1/8765) 2>/dev/null; do sleep 0.2; done
GAME_SERVER_URL=http://127.0.0.1:8765/ dotnet run --no-build --project example
