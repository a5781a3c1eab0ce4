#!/usr/bin/env bash
# Builds the setup manager and starts it as Setup.exe under Mono: a copy of Mono's own binary
# named Setup (in bin/Debug/mono) runs it, so that the process is named Setup, as Global.loadConfigurationFiles
# expects. Arguments are handed on: ./setup.sh /? or ./setup.sh /NOUI /SYSTEMKEY
set -e
root="$(cd "$(dirname "$0")" && pwd)"
dotnet build "$root/SetupManager.csproj" -v:q -nologo -clp:NoSummary >&2
out="$root/bin/Debug"
if [ ! -f "$out/Setup.exe" ]; then
    echo "Setup.exe was not built." >&2
    exit 1
fi
# The copy goes into a folder of its own: Setup/ beside Setup.exe holds the program's data.
mkdir -p "$out/mono"
cp -f "$(readlink -f "$(command -v mono)")" "$out/mono/Setup"
export MONO_IOMAP=all
export PATH="$out:$PATH"
cd "$out"
if [ -n "$DISPLAY" ]; then
    exec ./mono/Setup Setup.exe "$@"
fi
exec xvfb-run -a ./mono/Setup Setup.exe "$@"
