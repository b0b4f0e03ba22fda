#!/usr/bin/env bash
# Stand-in for a GPS receiver on a serial port. Makes a pty pair with socat, links one end at a
# serial device path (default /dev/ttyUSB0) and writes an NMEA route into the other end, one fix
# (RMC and GGA) a second, in a loop, until it is stopped.
# Usage: gps-receiver.sh [device path] [route file]
# Mono's System.IO.Ports needs libptyioctl.so (built beside SpeedOMeter.exe) in LD_PRELOAD to open
# the pty.
set -eu
device=${1:-/dev/ttyUSB0}
route=${2:-$(dirname "$0")/route.nmea}
[ -r "$route" ] || { echo "no route file: $route" >&2; exit 1; }

feed() {
    while :; do
        while IFS= read -r line || [ -n "$line" ]; do
            printf '%s\r\n' "$line"
            case $line in
                \$G?GGA*) sleep 1 ;;
            esac
        done < "$route"
    done
}

feed | socat STDIN "PTY,link=$device,raw,echo=0" &
socat_pid=$!
trap 'kill $socat_pid 2>/dev/null; exit 0' INT TERM
wait $socat_pid
