#!/bin/bash
# Brings up the stand-in devices for a run (as root; safe to call again):
#   CUPS with printers "PDF" (default) and "Kitchen" (cups-pdf, PDFs land in $PDF_DIR),
#   receipt printer pty /tmp/ttyPrinter -> /tmp/serial-printer.bin,
#   cash drawer pty /tmp/ttyDrawer -> /tmp/serial-drawer.bin,
#   LPT port /tmp/lpt1 (a plain file), TCP cash drawer 127.0.0.1:9100 -> /tmp/drawer-tcp.bin.
# Serial ports need LD_PRELOAD=<out>/libptyshim.so under Mono.
set -e
PDF_DIR=/root/PDF
PPD=lsb/usr/cups-pdf/CUPS-PDF_opt.ppd
RUN=/tmp/stand-in-devices   # pid files
mkdir -p "$RUN"
# No sound card: ALSA_CONFIG_PATH=$RUN/alsa.conf gives the program a null one (else playing spins a core).
echo 'pcm.!default { type null }' >"$RUN/alsa.conf"

alive() { [ -f "$RUN/$1.pid" ] && kill -0 "$(cat "$RUN/$1.pid")" 2>/dev/null; }

# start NAME COMMAND...: runs COMMAND detached unless NAME is already running.
start() {
    local name=$1; shift
    alive "$name" && return 0
    setsid "$@" </dev/null >>"$RUN/$name.log" 2>&1 &
    echo $! >"$RUN/$name.pid"
}

# CUPS
if ! lpstat -r 2>/dev/null | grep -q 'is running'; then
    /usr/sbin/cupsd
    for i in $(seq 50); do lpstat -r 2>/dev/null | grep -q 'is running' && break; sleep 0.1; done
fi
lpstat -r | grep -q 'is running' || { echo "cupsd did not start" >&2; exit 1; }
mkdir -p "$PDF_DIR"
lpstat -v PDF >/dev/null 2>&1 || lpadmin -p PDF -E -v cups-pdf:/ -m "$PPD"
lpadmin -d PDF
lpstat -v Kitchen >/dev/null 2>&1 || lpadmin -p Kitchen -E -v cups-pdf:/ -m "$PPD"

# Serial pty pairs, each with a reader on the B side.
pty_pair() {  # NAME LINK BLINK OUTFILE
    local name=$1 a=$2 b=$3 out=$4
    touch "$out"
    if ! alive "socat-$name"; then
        alive "reader-$name" && kill "$(cat "$RUN/reader-$name.pid")" 2>/dev/null || true
        rm -f "$a" "$b"
        start "socat-$name" socat pty,raw,echo=0,link="$a" pty,raw,echo=0,link="$b"
        for i in $(seq 50); do [ -e "$a" ] && [ -e "$b" ] && break; sleep 0.1; done
        [ -e "$b" ] || { echo "pty $a did not come up" >&2; exit 1; }
    fi
    start "reader-$name" sh -c "exec cat '$b' >>'$out'"
}
pty_pair printer /tmp/ttyPrinter /tmp/ttyPrinterB /tmp/serial-printer.bin
pty_pair drawer /tmp/ttyDrawer /tmp/ttyDrawerB /tmp/serial-drawer.bin

# LPT port
touch /tmp/lpt1

# TCP cash drawer
touch /tmp/drawer-tcp.bin
start tcp-drawer socat -u TCP-LISTEN:9100,reuseaddr,fork,bind=127.0.0.1 OPEN:/tmp/drawer-tcp.bin,creat,append
for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/9100) 2>/dev/null && break; sleep 0.1; done

echo "printers: $(lpstat -p | awk '{print $2}' | tr '\n' ' ')(default $(lpstat -d | awk '{print $NF}'))"
echo "PDF folder: $PDF_DIR"
echo "receipt printer: /tmp/ttyPrinter -> /tmp/serial-printer.bin"
echo "cash drawer: /tmp/ttyDrawer -> /tmp/serial-drawer.bin, tcp 127.0.0.1:9100 -> /tmp/drawer-tcp.bin"
echo "LPT: /tmp/lpt1"
