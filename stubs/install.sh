#!/bin/sh
# Installer stand-in: creates the registry key HKCU\Software\io\nm05 with an empty value "sn",
# as Mono stores it (a folder per key, its values in values.xml). An existing key is left alone.
key="$HOME/.mono/registry/CurrentUser/software/io/nm05"
if [ ! -f "$key/values.xml" ]; then
	mkdir -p "$key"
	echo '<values><value name="sn" type="string"/></values>' > "$key/values.xml"
fi
