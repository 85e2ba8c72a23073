#!/bin/sh
# Stand-in for the .NET Framework's User security policy store, which Mono can't keep: it can't save its own
# default level, and can't read back a level it saved (no <configuration> around it; no UrlMembershipCondition
# loads). Runs the command given on the plain User level (security.config beside this script) put at
# $XDG_CONFIG_HOME/mono/security.config, then puts back the code groups that the level held before.
level=${XDG_CONFIG_HOME:-$HOME/.config}/mono/security.config
groups=$(awk '{ l[NR] = $0 } /<CodeGroup/ && c++ && !s { s = NR } /<\/CodeGroup>/ { e = NR }
  END { for (i = s; s && i < e; i++) print l[i] }' "$level" 2>/dev/null)
mkdir -p "$(dirname "$level")"
cp "$(dirname "$0")/security.config" "$level"
"$@" || exit
[ -z "$groups" ] && exit
printf '%s\n' "$groups" | awk 'NR == FNR { g = g $0 "\n"; next } { l[FNR] = $0 } /<\/CodeGroup>/ { e = FNR }
  END { for (i = 1; i <= FNR; i++) { if (i == e) printf "%s", g; print l[i] } }' - "$level" > "$level.new"
mv "$level.new" "$level"
