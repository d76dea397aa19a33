#!/usr/bin/env bash
# Builds the setup component and this example, puts the browser stand-in (stubs/IExplore.exe)
# first on PATH and runs the install step for the virtual directory given (default SmartGrid).
set -e
here=$(cd "$(dirname "$0")" && pwd)
out=$(mktemp -d)
dotnet build "$here" -o "$out" >"$out/build.log" || { cat "$out/build.log"; exit 1; }
mkdir -p "$HOME/Desktop"
PATH="$here/../../stubs:$PATH" MONO_IOMAP=all mono "$out/InstallerExample.exe" "${1:-SmartGrid}"
