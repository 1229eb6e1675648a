#!/usr/bin/env bash
# Starts the game server stand-in and the Player together; the Player reads its commands from
# standard input (pipe a file of commands in, or type them). The server stops with the Player.
set -e
cd "$(dirname "$0")/.."
dotnet build stubs/GameServer -v q -nologo >/dev/null
dotnet build stubs/Player -v q -nologo >/dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll 8080 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 2
dotnet stubs/Player/bin/Debug/net10.0/Player.dll
