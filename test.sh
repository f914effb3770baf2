#!/usr/bin/env bash
# Builds Unlock and runs the real Unlock.exe under Mono; a running sleep stands in for the program holding the lock.
cd "$(dirname "$0")" && dotnet build -nologo -v q >/dev/null || exit 1
dir="/Program Files/Alvonix" lock="/Program Files/Alvonix/lock.pid" passed=0 failed=0
[ -d "/Program Files" ] || made="/Program Files"
[ -d "$dir" ] || made=${made:-$dir}
mkdir -p "$dir"
unlock() { MONO_IOMAP=all mono bin/Debug/net48/Unlock.exe; }

kills_running_lock_and_deletes_file() {
    sleep 60 & local pid=$!
    echo $pid > "$lock"
    unlock; local rc=$?
    kill $pid 2>/dev/null; wait $pid 2>/dev/null; local status=$?
    [ $rc = 0 ] && [ $status = 137 ] && [ ! -e "$lock" ] || return 1
    sleep 0 & pid=$!; wait $pid
    echo $pid > "$lock"; unlock && [ ! -e "$lock" ]
}

silent_exits_leave_lock_file() {
    rm -f "$lock"; unlock && [ ! -e "$lock" ] || return 1
    : > "$lock"; unlock && [ -e "$lock" ] || return 1
    echo abc > "$lock"; unlock && [ "$(cat "$lock")" = abc ]
}

for t in kills_running_lock_and_deletes_file silent_exits_leave_lock_file; do
    if $t; then passed=$((passed + 1)); echo "ok: $t"; else failed=$((failed + 1)); echo "FAIL: $t"; fi
done
rm -f "$lock"; [ -z "$made" ] || rm -rf "$made"
echo "$passed passed, $failed failed"
[ $failed = 0 ]
