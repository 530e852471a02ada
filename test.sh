#!/bin/bash
# Builds the tests and the stand-in for the Windows calls, and runs them with xunit's console runner
# under mono, on Xvfb where there is no display; ends with the counts.
cd "$(dirname "$0")"
if ! dotnet build tests/Tests.csproj -nologo -v quiet; then
	echo "tests: 0 passed, 1 failed"
	exit 1
fi
out=tests/bin/Debug/net48
gcc -shared -fPIC -o $out/libuser32.so stubs/win32.c
cp $out/libuser32.so $out/libWinMM.so
xvfb=
[ -n "$DISPLAY" ] || xvfb="xvfb-run -a"
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
log=$(mktemp)
$xvfb mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" $out/Tests.dll -parallel none -noshadow | tee "$log"
summary=$(grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' "$log" | tail -1)
rm -f "$log"
read total errors failed skipped <<< "$(echo "$summary" | tr -dc '0-9 ' | tr -s ' ')"
failed=$(( ${failed:-0} + ${errors:-1} ))
echo "tests: $(( ${total:-0} - failed - ${skipped:-0} )) passed, $failed failed"
[ -n "$summary" ] && [ "$failed" -eq 0 ]
