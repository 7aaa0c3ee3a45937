#!/usr/bin/env bash
# Starts Debian's dovecot on 127.0.0.1 (IMAP 143, IMAPS 993) with test accounts user1..user3, password "secret",
# for the upload tests and tries. Run as root; stops a dovecot it started before. A refused login is answered at
# once and adds no penalty to the next one (anvil-auth-penalty off), so a program's retry with another name
# does not time out.
set -euo pipefail
dir=/tmp/welnelix-imap
mkdir -p "$dir/mail"
chmod 777 "$dir/mail"
: > "$dir/passwd"
for u in user1 user2 user3; do echo "$u:{PLAIN}secret:$(id -u nobody):$(getent group nogroup | cut -d: -f3)::$dir/mail/$u" >> "$dir/passwd"; done
if [ ! -f "$dir/cert.pem" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost -keyout "$dir/key.pem" -out "$dir/cert.pem" 2>/dev/null
fi
cat > "$dir/dovecot.conf" <<CONF
protocols = imap
listen = 127.0.0.1
base_dir = $dir/run
disable_plaintext_auth = no
auth_mechanisms = plain login
ssl = yes
ssl_cert = <$dir/cert.pem
ssl_key = <$dir/key.pem
mail_location = maildir:~/Maildir
passdb {
  driver = passwd-file
  args = $dir/passwd
}
userdb {
  driver = passwd-file
  args = $dir/passwd
}
log_path = $dir/dovecot.log
auth_failure_delay = 0
service anvil {
  unix_listener anvil-auth-penalty {
    mode = 0
  }
}
CONF
dovecot -c "$dir/dovecot.conf" stop 2>/dev/null || true
sleep 1
dovecot -c "$dir/dovecot.conf"
