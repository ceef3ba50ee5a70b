#!/bin/bash
# Builds the solution, then runs every test assembly of the solution under Mono
# (inside Xvfb, for the WinForms parts) and ends with "N passed, N failed".
cd "$(dirname "$0")/.." || exit 1
dotnet build Solution.sln -c Release -nologo -v q || exit 1
export MONO_IOMAP=all
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
out=$(mktemp -d)
passed=0; failed=0; status=0
for proj in $(dotnet sln Solution.sln list | grep -E '^tests/.*\.csproj$'); do
  name=$(basename "$proj" .csproj)
  dll="$(dirname "$proj")/bin/Release/net48/$name.dll"
  xvfb-run -a mono "$runner" "$dll" -noshadow -xml "$out/$name.xml" || status=1
  if [ -f "$out/$name.xml" ]; then
    p=$(grep -o '<assembly [^>]*' "$out/$name.xml" | grep -o ' passed="[0-9]*"' | grep -o '[0-9]*')
    f=$(grep -o '<assembly [^>]*' "$out/$name.xml" | grep -o ' failed="[0-9]*"' | grep -o '[0-9]*')
    passed=$((passed + ${p:-0})); failed=$((failed + ${f:-0}))
  else
    echo "$name: no results"; status=1
  fi
done
rm -rf "$out"
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ] && exit $status || exit 1
