#!/usr/bin/env bash
# Installs what is missing (mono-complete, postgresql), starts the project's database, builds the
# library and runs its tests.
set -euo pipefail
cd "$(dirname "$0")"
missing=""
dpkg -s mono-complete >/dev/null 2>&1 || missing="$missing mono-complete"
ls /usr/lib/postgresql/*/bin/initdb >/dev/null 2>&1 || missing="$missing postgresql"
if [ -n "$missing" ]; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi
bash db/start.sh
dotnet build example/Example.csproj
dotnet test tests/SchemaTrading.Tests.csproj
