#!/usr/bin/env bash
# Builds the launcher, then runs a copy of it as a user does, in a fresh folder a test.
set -u
cd "$(dirname "$0")/.."
dotnet build src >/dev/null || exit 1
stubs=$PWD/stubs pass=0 fail=0
check() { if [ "$2" = "$3" ]; then pass=$((pass + 1)); else fail=$((fail + 1)); printf 'FAIL %s: got\n%s\n' "$1" "$2"; fi; }
fresh() { d=$(mktemp -d); cp src/bin/Debug/net48/"Project Zen.exe" "$d"; cp -r "$stubs/$1" "$d"; }
expect() { printf '%s\n' "$1" -Xmx512m -Dfile.encoding=UTF-8 -Dsun.java2d.noddraw=true "-Dzen.server=$2" -cp 'client.jar;clientlibs.jar;jna.jar' launch; }
run() { timeout 30 mono "$d/Project Zen.exe"; }
# Starts the launcher, waits for its message box, then ends it; prints "shown" when the box came up.
box() {
  mono "$d/Project Zen.exe" > "$d/out" & pid=$!
  timeout 30 xdotool search --sync --name '^Project Zen$' > /dev/null && echo shown
  kill $pid; wait $pid 2> /dev/null
}

fresh jre; cp "$stubs/client.jar" "$d"
printf '# server\n\n  # old one\n  "play.zen.test"  \nother.zen.test\n' > "$d/server.txt"
check "bundled java" "$(cd / && run)" "$(expect "$d" play.zen.test)"

fresh client.jar
check "java on the PATH" "$(PATH=$stubs/jre/bin:$PATH run)" "$(expect "$d" 127.0.0.1)"

fresh jre
check "no client.jar" "$(box)$(cat "$d/out")" shown

fresh client.jar
check "no java" "$(box)" shown

echo "$pass passed, $fail failed"
[ $fail = 0 ]
