#!/bin/bash
# Builds the widget and the stand-in for the Windows calls, starts the forum stand-in, and runs the
# widget with mono from its output folder; the forum stand-in stops when the widget ends.
set -e
cd "$(dirname "$0")"
dotnet build src/Widget.csproj -nologo -v quiet
out=src/bin/Debug/net48
gcc -shared -fPIC -o $out/libuser32.so stubs/win32.c
cp $out/libuser32.so $out/libWinMM.so
# The Autostart option writes to this key, which always exists on Windows.
mkdir -p ~/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run
python3 stubs/forum.py &
trap "kill $!" EXIT
cd $out
mono Widget.exe "$@"
