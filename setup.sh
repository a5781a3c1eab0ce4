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
# The SQL Server stand-in (stubs/SqlServer) answers the program's database connections on
# 127.0.0.1, port SETUPMANAGER_SQL_PORT (by default 1433, SQL Server's, which (local) reaches),
# when nothing listens there yet. The program runs in this script's process (exec), so a watcher
# stops the stand-in this script started once that process has ended.
sqlport="${SETUPMANAGER_SQL_PORT:-1433}"
listening() { (exec 3<>"/dev/tcp/127.0.0.1/$sqlport") 2>/dev/null; }
if ! listening; then
    mono "$out/sqlserver-standin.exe" >&2 &
    sqlpid=$!
    (while kill -0 $$ 2>/dev/null; do sleep 1; done; kill "$sqlpid" 2>/dev/null) >/dev/null 2>&1 &
    for _ in $(seq 100); do
        listening && break
        sleep 0.1
    done
fi
# A file an argument names (/install:answers.xml, XMLFILE:db.xml) is named from where the script
# was started; the program runs in bin/Debug.
args=()
for a in "$@"; do
    v="${a#*:}"
    if [ "$v" != "$a" ] && [ -f "$v" ]; then
        a="${a%%:*}:$(readlink -f "$v")"
    fi
    args+=("$a")
done
cd "$out"
if [ -n "$DISPLAY" ]; then
    exec env "${winenv[@]}" ./mono/Setup Setup.exe "${args[@]}"
fi
exec env "${winenv[@]}" xvfb-run -a ./mono/Setup Setup.exe "${args[@]}"
