#!/usr/bin/env bash
# Builds, starts the game server stand-in on 127.0.0.1 and the player, which reads commands from standard input.
# Optional argument: the server's roles file (read at start, written on change).
set -euo pipefail
cd "$(dirname "$0")"
for project in player/Player.csproj stubs/GameServer/GameServer.csproj; do
    out=$(dotnet build "$project" -nologo -v q 2>&1) || { echo "$out" >&2; exit 1; }
done
mono stubs/GameServer/bin/Debug/net48/GameServer.exe "$@" &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
sleep 1
mono player/bin/Debug/net48/Player.exe
