#!/usr/bin/env bash
# One entry for the audio chat system on Debian: ./run.sh setup | test | server | client
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all

setup() {
    # Debian's Mono runs the net48 programs; MariaDB holds the users and rooms; Xvfb is a screen.
    if ! (command -v mono && command -v mariadb && command -v Xvfb && command -v xdotool && ls /usr/lib/libgdiplus.so*) >/dev/null 2>&1; then
        apt-get update
        DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete mariadb-server xvfb libgdiplus xdotool
    fi
    if ! mariadb-admin ping >/dev/null 2>&1; then
        service mariadb start
    fi
    mariadb < AudioChatServer/src/DataBaseTest/schema.sql
}

screen() {
    # Starts a virtual screen when there is none.
    if [ -z "${DISPLAY:-}" ]; then
        export DISPLAY=:97
        pgrep -f "Xvfb :97" >/dev/null || { Xvfb :97 -screen 0 1280x800x24 >/dev/null 2>&1 & sleep 1; }
    fi
}

case "${1:-}" in
    setup) setup ;;
    test)
        setup
        screen
        status=0
        dotnet test AudioChat.slnx --blame-hang-timeout 5m 2>&1 | tee /tmp/audiochat-test.log || status=$?
        sed -n 's/.*Failed: *\([0-9]*\), Passed: *\([0-9]*\).*/\2 passed, \1 failed/p' /tmp/audiochat-test.log | tail -n 1
        exit $status
        ;;
    server)
        setup
        dotnet build AudioChatServer/src/AudioChatServer.csproj
        exec mono AudioChatServer/src/bin/Debug/net48/AudioChatServer.exe
        ;;
    client)
        setup
        dotnet build AudibleChatClient/src/AudibleChatClient.csproj
        exec mono AudibleChatClient/src/bin/Debug/net48/AudibleChatClient.exe
        ;;
    *) echo "usage: $0 setup|test|server|client" >&2; exit 2 ;;
esac
