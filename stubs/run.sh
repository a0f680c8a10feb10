#!/usr/bin/env bash
# Start: builds the module and the stand-in hosts, starts the hosts localhost (127.0.0.1) and 127.0.0.2, opens
# PowerShell 7 with the module imported, and stops the hosts when pwsh ends. Arguments go to pwsh, so
# stubs/run.sh -Command "Get-HostList" runs one command and returns.
set -e
cd "$(dirname "$0")/.."
dotnet tool restore >/dev/null
for project in stubs/VirtualFirewallHost src/galtavex.VirtualFirewall.vFWPowershellAPI; do
  output=$(dotnet build "$project" -nologo -v q -clp:ErrorsOnly) || { echo "$output"; exit 1; }
done
module=src/galtavex.VirtualFirewall.vFWPowershellAPI/bin/Debug/net10.0/galtavex.VirtualFirewall.vFWPowershellAPI.dll
hostProgram=stubs/VirtualFirewallHost/bin/Debug/net10.0/VirtualFirewallHost.dll
dotnet "$hostProgram" 127.0.0.1 stubs/localhost.host.json &
pids=$!
dotnet "$hostProgram" 127.0.0.2 stubs/127.0.0.2.host.json &
pids="$pids $!"
trap 'kill $pids' EXIT
for address in 127.0.0.1 127.0.0.2; do
  for try in $(seq 150); do
    (echo >"/dev/tcp/$address/8731") 2>/dev/null && break
    sleep 0.2
  done
done
case "$1" in
  -Command|-c) command="Import-Module ./$module; $2"; shift 2 ;;
  *) command="Import-Module ./$module"; set -- -NoExit "$@" ;;
esac
dotnet pwsh -NoLogo "$@" -Command "$command"
