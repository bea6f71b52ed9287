#!/usr/bin/env bash
# Builds the manager, its helper and the stand-ins, then runs the jobs under Mono as a user would.
cd "$(dirname "$0")"
dotnet build src >/dev/null || exit 1
gcc -shared -fPIC -o bin/libuser32.dll.so stubs/user32.c || exit 1
export LD_LIBRARY_PATH=$PWD/bin
pass=0 fail=0
check() { for i in {1..40}; do eval "$2" && { pass=$((pass+1)); return; }; sleep .25; done
    fail=$((fail+1)); echo "FAIL: $1"; }

rm -rf "bin/Put ChocolateDoom Here"
out=$(mono bin/Program.exe 2>/dev/null)
check "missing game" '[[ $out == *"ChocolateDOOM missing!"* && -d "bin/Put ChocolateDoom Here" ]] && ! pgrep -f testNotepad.exe >/dev/null'

gcc -o "bin/Put ChocolateDoom Here/chocolate-doom.exe" stubs/chocolate-doom.c || exit 1
tmp=$(mktemp -d) wad="$tmp/my doom.wad"
echo IWAD > "$wad"
export NOTEPAD=$tmp/notepad.txt
echo "no such file" > $NOTEPAD
mono bin/Program.exe > $tmp/log 2>&1 & manager=$!
helper() { pgrep -f "Internal/testNotepad.exe $PWD/bin/Put\*ChocolateDoom\*Here/chocolate-doom.exe\$"; }
check "game in place" 'grep -q "now part of Notepad" $tmp/log && first=$(helper)'
sleep 1.5
check "no file, no game" '! pgrep -f -- -iwad >/dev/null'
echo "$wad" > $NOTEPAD
check "WAD starts game" 'grep -qx "chocolate-doom -iwad $wad" $tmp/log && pgrep -f -- -iwad >/dev/null'
rm $NOTEPAD
sleep 2 # Mono fails on a process that ends during the sweep
check "Notepad closed" '! pgrep -f -- -iwad >/dev/null && next=$(helper) && [ "$next" != "$first" ]'
kill $manager $(helper) $(pgrep -f -- -iwad) 2>/dev/null
rm -rf $tmp

echo "$pass passed, $fail failed"
[ $fail = 0 ]
