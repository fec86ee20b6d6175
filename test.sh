#!/usr/bin/env bash
# Builds everything and runs the tests under Mono, one after another (needs the .NET SDK and Debian's mono-devel).
set -euo pipefail
cd "$(dirname "$0")"
for project in tests/Tests.csproj player/Player.csproj stubs/GameServer/GameServer.csproj; do
    dotnet build "$project" -nologo -v q -clp:NoSummary
done
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
mkdir -p tests/bin
rm -f tests/bin/results.xml
status=0
mono "$runner" tests/bin/Debug/net48/Tests.dll -parallel none -noshadow -xml tests/bin/results.xml "$@" || status=$?
[ -f tests/bin/results.xml ] && python3 - tests/bin/results.xml <<'PY' || true
import sys, xml.etree.ElementTree as ET
a = ET.parse(sys.argv[1]).getroot().find("assembly")
print(f"{a.get('passed')} passed, {a.get('failed')} failed, {a.get('skipped')} skipped")
PY
exit $status
