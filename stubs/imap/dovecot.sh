#!/bin/bash
# Starts Debian's dovecot as a throw-away local IMAP server for AppMail's IMAP upload
# (stand-in for a real mail server): 127.0.0.1 port 1143, plain login without TLS, "/" as the
# hierarchy separator, one user appmail / appmail, everything in a temp folder. Run as root.
#   dovecot.sh start | stop | run CMD ARGS...   (run: start, run CMD, stop, exit with CMD's status)
DIR="${TMPDIR:-/tmp}/appmail-dovecot"
PORT=1143

listening () {
	(exec 3<>/dev/tcp/127.0.0.1/$PORT) 2>/dev/null
}

stop () {
	local pid
	pid=$(cat "$DIR/run/master.pid" 2>/dev/null)
	if [ -n "$pid" ] && [ "$(cat /proc/$pid/comm 2>/dev/null)" = dovecot ]; then
		kill "$pid"
		for i in $(seq 50); do [ -d /proc/$pid ] || break; sleep 0.1; done
	fi
	# After a killed run, the old server's children keep the port a moment longer.
	for i in $(seq 100); do listening || break; sleep 0.1; done
	rm -rf "$DIR"
}

start () {
	stop
	mkdir -p "$DIR/run" "$DIR/state" "$DIR/mail"
	chmod 755 "$DIR"
	chown dovecot:dovecot "$DIR/mail"
	echo "appmail:{PLAIN}appmail" > "$DIR/passwd"
	cat > "$DIR/dovecot.conf" <<CONF
protocols = imap
listen = 127.0.0.1
base_dir = $DIR/run
state_dir = $DIR/state
log_path = $DIR/dovecot.log
ssl = no
disable_plaintext_auth = no
auth_mechanisms = plain login
default_login_user = dovenull
default_internal_user = dovecot
first_valid_uid = 1
mail_uid = dovecot
mail_gid = dovecot
mail_location = maildir:$DIR/mail/%u:LAYOUT=fs
namespace inbox {
  inbox = yes
  separator = /
}
passdb {
  driver = passwd-file
  args = $DIR/passwd
}
userdb {
  driver = static
  args = uid=dovecot gid=dovecot home=$DIR/mail/%u
}
service imap-login {
  inet_listener imap {
    port = $PORT
  }
  inet_listener imaps {
    port = 0
  }
}
CONF
	if listening; then
		echo "port $PORT is taken by another program" >&2
		return 1
	fi
	dovecot -c "$DIR/dovecot.conf" || return 1
	for i in $(seq 100); do
		listening && return 0
		sleep 0.1
	done
	echo "dovecot did not listen on port $PORT; see $DIR/dovecot.log" >&2
	return 1
}

case "$1" in
start) start ;;
stop) stop ;;
run)
	shift
	start || { stop; exit 1; }
	trap stop INT TERM
	"$@"
	status=$?
	stop
	exit $status ;;
*) echo "usage: $0 start | stop | run CMD ARGS..." >&2; exit 2 ;;
esac
