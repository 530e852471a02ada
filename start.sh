#!/bin/bash
# Builds the widget and the stand-in for the Windows calls, and runs it with mono from
# its output folder.
set -e
cd "$(dirname "$0")"
dotnet build src/Widget.csproj -nologo -v quiet
out=src/bin/Debug/net48
gcc -shared -fPIC -o $out/libuser32.so stubs/win32.c
cp $out/libuser32.so $out/libWinMM.so
# The Autostart option writes to this key, which always exists on Windows.
mkdir -p ~/.mono/registry/CurrentUser/software/microsoft/windows/currentversion/run
cd $out
mono Widget.exe "$@"
