#!/usr/bin/env bash
# Local stand-in for the ArcGIS portal / vendor service (tests only): makes the host names it serves resolve to 127.0.0.1.
# Adds to /etc/hosts (needs root) only the lines that are missing: www.portal-vendor.example, and every host other than
# localhost named by a "url" in the data folder's portals/*/portal.json and services/*.json (the Online orgs, e.g.
# testorg.maps.arcgis.com). Usage: hosts.sh [data folder]   (default: tests/data/portal of this repository)
set -euo pipefail
here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
data="${1:-$here/../../tests/data/portal}"

hosts="www.portal-vendor.example"
files=$(ls "$data"/portals/*/portal.json "$data"/services/*.json 2>/dev/null || true)
if [ -n "$files" ]; then
  hosts="$hosts $(grep -ho '"url"[[:space:]]*:[[:space:]]*"https\?://[^/:"]*' $files | sed 's#.*://##' | tr 'A-Z' 'a-z' | sort -u)"
fi

for host in $hosts; do
  case "$host" in localhost|127.0.0.1) continue ;; esac
  if ! awk -v h="$host" '$1 == "127.0.0.1" { for (i = 2; i <= NF; i++) if (tolower($i) == h) found = 1 } END { exit !found }' /etc/hosts; then
    echo "127.0.0.1 $host" >> /etc/hosts
  fi
done
