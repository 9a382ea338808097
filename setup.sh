#!/usr/bin/env bash
# Prepares this machine for DORNEVIO: PostgreSQL 15 with the role and database that
# src/appsettings.json names and src/Database/schema.sql loaded, and the local stand-ins for
# the outside services (translation, SMTP mail sink) listening on 127.0.0.1.
# "bash setup.sh fresh" drops the database first, so it starts from schema.sql alone.
set -euo pipefail
cd "$(dirname "$0")"

if ! command -v pg_ctlcluster >/dev/null || [ ! -d /usr/lib/postgresql/15 ]; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql >/dev/null
fi
if ! /usr/bin/python3 -c "import aiosmtpd" 2>/dev/null || [ ! -d /usr/share/fonts/truetype/dejavu ]; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq python3-aiosmtpd fonts-dejavu-core >/dev/null
fi
pg_ctlcluster 15 main status >/dev/null 2>&1 || pg_ctlcluster 15 main start

# Host, port, database, user and password from the connection string.
read -r DB USER PASS < <(python3 - <<'PY'
import json
cs = json.load(open("src/appsettings.json"))["ConnectionStrings"]["IdentityConnection"]
kv = dict(p.split("=", 1) for p in cs.split(";") if p)
print(kv["Database"], kv["Username"], kv["Password"])
PY
)
psql_admin() { su postgres -c "psql -v ON_ERROR_STOP=1 -q $*"; }
if [ -z "$(psql_admin "-tAc \"SELECT 1 FROM pg_roles WHERE rolname='$USER'\"")" ]; then
  psql_admin "-c \"CREATE ROLE $USER LOGIN PASSWORD '$PASS'\""
fi
if [ "${1:-}" = fresh ]; then
  psql_admin "-c \"DROP DATABASE IF EXISTS $DB WITH (FORCE)\""
fi
if [ -z "$(psql_admin "-tAc \"SELECT 1 FROM pg_database WHERE datname='$DB'\"")" ]; then
  psql_admin "-c \"CREATE DATABASE $DB OWNER $USER\""
  PGPASSWORD="$PASS" psql -h 127.0.0.1 -U "$USER" -d "$DB" -v ON_ERROR_STOP=1 -q -f src/Database/schema.sql
fi

# Stand-in services, started once.
start() { # name port command...
  local name=$1 port=$2; shift 2
  if ! (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; then
    mkdir -p /tmp/dornevio
    nohup "$@" >/tmp/dornevio/$name.log 2>&1 &
    for _ in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.1; done
  fi
}
start translate 5100 python3 stubs/translate.py 5100
start mail 2525 /usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox /tmp/dornevio/mail
