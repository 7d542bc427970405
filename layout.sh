#!/usr/bin/env bash
# Makes the installed layout of the LCC from the build outputs, building first when the programs
# are not all built yet, and the registry (Mono's, in DIR/registry) with the values the programs read.
#   bash layout.sh [DIR]        (DIR defaults to ./install)
# Files are copied again on every run; registry values already there are kept.
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p "${1:-install}"
root=$(cd "${1:-install}" && pwd)
out() { echo "$1/bin/Debug/net48"; }
for project in */*.csproj stubs/*/*.csproj; do
    if [ ! -d "$(out "$(dirname "$project")")" ]; then dotnet build ElveZa.slnx; break; fi
done

inst=$root/Instruments
mkdir -p "$inst/bin" "$inst/HTML/ACQ-LCC" "$inst/Web Services/bin" "$inst/Console" "$root/Windows/assembly"
cp -r "$(out 007_ElveZa)/." "$(out 001_ElveZa)/." "$(out stubs/DallenorServer)/." "$inst/bin/"
cp 007_ElveZa/DHCP.xml "$inst/"
cp 003_ElveZa/*.asmx "$inst/Web Services/"
cp -r "$(out 003_ElveZa)/." "$inst/Web Services/bin/"
# The web hosting (HttpListenerController) runs in the ASP.NET domain, which loads it from here.
cp "$(out 007_ElveZa)/LCCServer.exe" "$inst/Web Services/bin/"
cp "$(out ControlSystemUtility)/ElveZa.ControlSystemUtility.dll" "$root/Windows/assembly/"

# The System device and the console, when their parts are built.
if [ -d "$(out 010_ElveZa)" ]; then
    cp "$(out 010_ElveZa)/ElveZa.ControlSystem.dll" "$root/Windows/assembly/"
    cp 010_ElveZa/data/DallenorComponents.xml "$inst/bin/"
    find 010_ElveZa/data -name '*.xml' ! -name DallenorComponents.xml -exec cp {} "$inst/HTML/ACQ-LCC/" \;
fi
if [ -d "$(out 009_ElveZa)" ]; then
    cp 009_ElveZa/*.asmx "$inst/Web Services/"
    cp -r "$(out 009_ElveZa)/." "$inst/Web Services/bin/"
fi
# The configuration program works on the same bin folder and registry.
if [ -d "$(out 006_ElveZa)" ]; then cp -r "$(out 006_ElveZa)/." "$inst/bin/"; fi
# The stand-in LCC package of the ACQ-TUV detector.
if [ -d "$(out stubs/TUVPackage)" ]; then
    cp stubs/TUVPackage/ACQ-TUV.asmx "$inst/Web Services/"
    cp "$(out stubs/TUVPackage)/ElveZa.ControlTUV.dll" "$inst/Web Services/bin/"
    cp "$(out stubs/TUVPackage)/ElveZa.ControlTUV.dll" "$root/Windows/assembly/"
fi
for dir in "$(out 005_ElveZa)" "$(out 008_ElveZa)" stubs/*Control/bin/Debug/net48; do
    if [ -d "$dir" ]; then cp -r "$dir/." "$inst/Console/"; fi
done

# Registry: Instruments\HTMLDirectory names this layout; one system (LC1) of the stand-in
# instruments; an empty ACQ-LCC\Settings (the service writes its defaults there); the console's
# server address.
reg=$root/registry/LocalMachine/software
value() { echo "<value name=\"$1\" type=\"$2\">$3</value>"; }
keep() { mkdir -p "$1"; [ -f "$1/values.xml" ] || echo "<values>$2</values>" > "$1/values.xml"; }
mkdir -p "$reg/talrelor/instruments"
echo "<values>$(value HTMLDirectory string "$inst/HTML")</values>" > "$reg/talrelor/instruments/values.xml"
keep "$reg/talrelor/instruments/acq-lcc/settings" ""
keep "$reg/talrelor/instruments/acq-lcc/systems/lc1" "$(value ConsoleArgs string "System=LC1 Machine=localhost 1=ACQ-BSM#B10001 2=ACQ-SM#S20001 3=ACQ-CM#C30001 4=ACQ-TUV#T40001")$(value SystemPageName string System)$(value DefinedByEmpower int 0)"
keep "$root/registry/LocalMachine/dallenor/configuration" "$(value HostIPAddress string 127.0.0.1)"
echo "Layout in $root"
