#!/usr/bin/env bash
# Builds the manager and the stand-ins, then runs the jobs under Mono as a user would.
cd "$(dirname "$0")"
dotnet build src >/dev/null || exit 1
gcc -shared -fPIC -o bin/libuser32.dll.so stubs/user32.c || exit 1
export LD_LIBRARY_PATH=$PWD/bin
pass=0 fail=0
check() { if eval "$2"; then pass=$((pass+1)); else fail=$((fail+1)); echo "FAIL: $1"; fi; }

rm -rf "bin/Put ChocolateDoom Here"
out=$(mono bin/Program.exe 2>/dev/null)
check "missing game" '[[ $out == *"ChocolateDOOM missing!"* && -d "bin/Put ChocolateDoom Here" ]] && ! pgrep -f testNotepad.exe'

echo "$pass passed, $fail failed"
[ $fail = 0 ]
