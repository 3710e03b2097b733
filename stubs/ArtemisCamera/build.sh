#!/bin/sh
# Builds the stand-in camera driver library (see ArtemisCamera.c) into the folder given as the
# first argument, under the file name the DllImport of ArtemisPInvoke loads from beside the
# program: libatikcameras.dylib (a Linux shared object; Mono opens it by that exact name).
set -e
if [ $# -ne 1 ]; then
    echo "usage: $0 <output folder>" >&2
    exit 2
fi
here=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$1"
${CC:-gcc} -O2 -Wall -shared -fPIC -fvisibility=hidden -o "$1/libatikcameras.dylib" "$here/ArtemisCamera.c" -lm
