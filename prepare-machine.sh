#!/usr/bin/env bash
# Prepares a new Debian machine for Print2Email's Office add-in: Mono, WinForms' libgdiplus, Xvfb,
# CUPS with its headers, then starts cupsd and adds the two printer queues the add-in works with:
# "Print2Email" (driver from stubs/Print2Email.ppd) and "UserPrinter", the user's own printer (default).
set -euo pipefail
cd "$(dirname "$0")"
packages="mono-complete libgdiplus xvfb xauth cups libcups2-dev"
if ! dpkg -s $packages >/dev/null 2>&1; then
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q $packages
fi
if ! grep -q '^FileDevice Yes' /etc/cups/cups-files.conf; then
  echo 'FileDevice Yes' >> /etc/cups/cups-files.conf
  if pkill -x cupsd; then while pgrep -x cupsd >/dev/null; do sleep 0.2; done; fi
fi
pgrep -x cupsd >/dev/null || cupsd
for i in $(seq 50); do lpstat -r | grep -qx "scheduler is running" && break; sleep 0.2; done
lpadmin -p Print2Email -E -v file:///dev/null -P stubs/Print2Email.ppd
lpadmin -p UserPrinter -E -v file:///dev/null -m raw
lpadmin -d UserPrinter
# Mono can't save its default Machine and Enterprise policy levels: give them the plain level where they have none.
for level in /etc/mono/4.5/security.config /etc/mono/4.5/enterprisesec.config; do
  [ -s "$level" ] || cp stubs/security.config "$level"
done
