#!/bin/sh
# Builds the winspool stand-in: sh build.sh [output folder]  ->  folder/libwinspool.so
set -e
out="${1:-.}"
mkdir -p "$out"
gcc -shared -fPIC -O2 -Wall -o "$out/libwinspool.so" "$(dirname "$0")/winspool.c"
