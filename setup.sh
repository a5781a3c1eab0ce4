#!/usr/bin/env bash
# Builds the setup manager and starts it as Setup.exe under Mono: a copy of Mono's own binary
# named Setup (in bin/Debug/mono) runs it, so that the process is named Setup, as Global.loadConfigurationFiles
# expects. Arguments are handed on: ./setup.sh /? or ./setup.sh /NOUI /SYSTEMKEY
set -e
root="$(cd "$(dirname "$0")" && pwd)"
out="$root/bin/Debug"
# An older start script put Mono's copy where the Setup/ data folder goes.
[ -f "$out/Setup" ] && rm -f "$out/Setup"
dotnet build "$root/SetupManager.csproj" -v:q -nologo -clp:NoSummary >&2
if [ ! -f "$out/Setup.exe" ]; then
    echo "Setup.exe was not built." >&2
    exit 1
fi
# The native stand-ins (stubs/Native) for the Windows API calls the program makes through
# P/Invoke: kernel32's is preloaded, since Mono maps kernel32.dll onto itself.
for c in "$root"/stubs/Native/*.c; do
    gcc -shared -fPIC -o "$out/lib$(basename "$c" .c).so" "$c"
done
export LD_PRELOAD="$out/libkernel32.so" LD_LIBRARY_PATH="$out${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
# The copy goes into a folder of its own: Setup/ beside Setup.exe holds the program's data.
mkdir -p "$out/mono"
cp -f "$(readlink -f "$(command -v mono)")" "$out/mono/Setup"
export MONO_IOMAP=all
export PATH="$out:$PATH"
# The Windows folders the program reads from the environment, under one folder that stands in for
# the system drive (SETUPMANAGER_ROOT, by default ~/.setupmanager), where Windows would have them.
drive="${SETUPMANAGER_ROOT:-$HOME/.setupmanager}"
mkdir -p "$drive/Windows/System32" "$drive/Program Files/Common Files" "$drive/Program Files (x86)" "$drive/ProgramData"
winenv=(SystemDrive="$drive" windir="$drive/Windows" SystemRoot="$drive/Windows"
    ProgramFiles="$drive/Program Files" "ProgramFiles(x86)=$drive/Program Files (x86)"
    CommonProgramFiles="$drive/Program Files/Common Files" AllUsersProfile="$drive/ProgramData"
    UserProfile="$HOME" PROCESSOR_ARCHITECTURE=AMD64)
cd "$out"
if [ -n "$DISPLAY" ]; then
    exec env "${winenv[@]}" ./mono/Setup Setup.exe "$@"
fi
exec env "${winenv[@]}" xvfb-run -a ./mono/Setup Setup.exe "$@"
