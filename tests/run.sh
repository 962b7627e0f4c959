#!/usr/bin/env bash
# Checks the launcher's jobs through the built out/NowPlayingLauncher.exe, started as the README starts
# it, each case in a PID namespace of its own (as root), so that only its own NowPlaying counts.
cd "$(dirname "$0")/.."
launch() # the launcher's folder, an event-log folder
{
    MONO_EVENTLOG_TYPE=local:$2 xvfb-run -a mono "$1/NowPlayingLauncher.exe"
}
messages() # an event-log folder: its entries' messages in order, one a line
{
    local n=1
    while [ -f "$1/Application/$n.log" ]
    do
        tail -n 1 "$1/Application/$n.log" | tr -d '\0'
        echo
        n=$((n + 1))
    done
}
check() # what, expected, actual
{
    if [ "$2" = "$3" ]; then echo "ok: $1"; else echo "FAIL: $1: expected [$2], got [$3]"; fi
}
case "$1" in
    running)
        launch out "$2/1"
        check "job 1: exit code" 0 $?
        check "job 1: entries" "$(printf 'NowPlaying is not running.\nExecute NowPlaying.\nSuccessfully Execute NowPlaying.')" "$(messages "$2/1")"
        pid=$(pgrep -x NowPlaying.exe)
        check "job 1: NowPlaying from the launcher's folder, run in it" "$(printf '%s\n' "$PWD/out/NowPlaying.exe" "$PWD/out")" "$(readlink /proc/$pid/exe /proc/$pid/cwd)"
        launch out "$2/2"
        check "job 2: no entries" "" "$(messages "$2/2")"
        check "job 2: one NowPlaying" 1 "$(pgrep -cx NowPlaying.exe)"
        ;;
    missing)
        mkdir "$2/bare" && cp out/NowPlayingLauncher.exe* "$2/bare"
        launch "$2/bare" "$2/3"
        check "job 3: exit code" 0 $?
        check "job 3: entries" "$(printf 'NowPlaying is not running.\nExecute NowPlaying.')" "$(messages "$2/3")"
        check "job 3: no NowPlaying" 0 "$(pgrep -cx NowPlaying.exe)"
        ;;
    *)
        tmp=$(mktemp -d)
        trap 'rm -rf "$tmp"' EXIT
        for c in running missing
        do
            mkdir "$tmp/$c"
            unshare --pid --fork --mount-proc bash "$0" $c "$tmp/$c"
        done | tee "$tmp/out"
        passed=$(grep -c '^ok:' "$tmp/out")
        failed=$(grep -c '^FAIL:' "$tmp/out")
        echo "$passed passed, $failed failed"
        [ "$failed" = 0 ] && [ "$passed" = 8 ]
        ;;
esac
