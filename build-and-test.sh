#!/usr/bin/env bash
# The one build-and-test command: builds the solution (net48) and runs every test under Mono.
set -euo pipefail
cd "$(dirname "$0")"

if ! command -v mono >/dev/null 2>&1; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete
fi

dotnet build FendeDor.sln -c Release -nologo

out=tests/bin/Release/net48
# The stand-in port I/O library, found by Mono beside NorranoIntelME.dll.
cc -shared -fPIC -O2 -o "$out/libYcc.so" stubs/Ycc/ycc.c

# The console runner sits beside the tests, so that the program's folder (the AppDomain's base
# directory) stays the tests' folder, and runs them without an AppDomain: xunit's AppDomain unload
# can deadlock under Mono.
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
cp "$packages/xunit.runner.console/2.9.3/tools/net48/"* "$out/"

export MONO_IOMAP=all
rc=0
mono "$out/xunit.console.exe" "$out/FendeDor.Tests.dll" -appdomains denied -xml "$out/test-results.xml" || rc=$?

summary=$(grep -o '<assembly [^>]*>' "$out/test-results.xml" 2>/dev/null || true)
passed=$(sed -n 's/.* passed="\([0-9]*\)".*/\1/p' <<<"$summary")
failed=$(sed -n 's/.* failed="\([0-9]*\)".*/\1/p' <<<"$summary")
echo "${passed:-0} passed, ${failed:-0} failed"
if [ "$rc" -ne 0 ] || [ -z "$passed" ] || [ "$failed" != 0 ]; then
  exit 1
fi
