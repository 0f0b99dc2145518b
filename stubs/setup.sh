#!/bin/sh
# Stand-in for a circulation desk workstation's settings: seeds Mono's registry
# (HKEY_CURRENT_USER under ~/.mono/registry) with Internet Explorer's default
# page header and footer, and with the default printer, a Star TSP100 on the
# network port IP_127.0.0.1, where Windows keeps them.
set -e
reg="$HOME/.mono/registry/CurrentUser/software/microsoft"
printer="Star TSP100 Cutter (TSP143)"
mkdir -p "$reg/internet explorer/pagesetup" "$reg/windows nt/currentversion/windows" "$reg/windows nt/currentversion/devices"
cat > "$reg/internet explorer/pagesetup/values.xml" <<END
<values>
<value name="header" type="string">&amp;w&amp;bPage &amp;p of &amp;P</value>
<value name="footer" type="string">&amp;u&amp;b&amp;d</value>
</values>
END
cat > "$reg/windows nt/currentversion/windows/values.xml" <<END
<values>
<value name="Device" type="string">$printer,winspool,IP_127.0.0.1</value>
</values>
END
cat > "$reg/windows nt/currentversion/devices/values.xml" <<END
<values>
<value name="$printer" type="string">winspool,IP_127.0.0.1</value>
</values>
END
