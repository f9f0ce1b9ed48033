#!/usr/bin/env bash
# Starts IXVEVOSRUI.exe on this host with the stand-ins of stubs/ (see README): builds when needed,
# seeds Mono's registry in run/ (IXVEVO_SEED: "R1" or "R2", and "noprereq"), presets the location
# to the release media stubs/sr in the share form and hands its own arguments on.
# Needs a display (DISPLAY, a real one or Xvfb).
set -e
top=$(cd "$(dirname "$0")" && pwd)
[ -f "$top/bin/IXVEVOSRUI.exe" ] || dotnet build "$top/IXVEVOSR.sln" -nologo -v q
run="$top/run"
mkdir -p "$run"
export MONO_IOMAP=all MONO_REGISTRY_PATH="$run/registry"
export IXVEVO_DEBUGLOG="${IXVEVO_DEBUGLOG:-$run/debug.log}" IXVEVO_HOST_LOG="${IXVEVO_HOST_LOG:-$run/host.log}"
export IXVEVO_ROM="${IXVEVO_ROM:-$top/stubs/rom/nas.rom}"
export PATH="$top/stubs/bin:$PATH" FONTCONFIG_FILE="$top/stubs/fontconfig/fonts.conf"
rm -rf "$MONO_REGISTRY_PATH"
mono "$top/bin/RegistrySeed.exe" ${IXVEVO_SEED:-R1}
cd "$run"
# A copy of the Mono runtime under the program's name, so that the process carries that name as on
# Windows and the second-instance check can find the first one.
[ -x IXVEVOSRUI ] || cp "$(readlink -f "$(command -v mono)")" IXVEVOSRUI
LD_PRELOAD="$top/bin/libwinpath.so" exec ./IXVEVOSRUI "$top/bin/IXVEVOSRUI.exe" /srpath "$(printf '\\%s\\stubs\\sr' "$top" | tr / '\\')" "$@"
