#!/usr/bin/env bash
# Builds every project of GST.slnx and runs the tests under Mono, installing the Debian
# packages the build, the tests and the programs need when they are missing.
set -euo pipefail
cd "$(dirname "$0")"
need=""
for p in mono-complete mono-fastcgi-server4 nginx-light xvfb; do
  dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"
done
if [ -n "$need" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need
fi
export MONO_IOMAP=all
dotnet build GST.slnx -nologo -clp:ErrorsOnly
xvfb-run -a dotnet test GST.slnx --no-build -nologo
