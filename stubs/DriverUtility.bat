#!/bin/sh
# Stand-in for DriverUtility.bat, the script that ships with the driver package and
# installs or uninstalls its kernel driver; neither can be had here. It records the
# driver as installed in a marker file beside itself.
strMarker="$(dirname "$0")/DriverUtility.installed"
case "$1" in
    -i)
        if [ -e "$strMarker" ]; then
            echo "Error: the driver is installed already."
        else
            : > "$strMarker"
            echo "The driver is installed."
        fi
        ;;
    -u)
        if [ -e "$strMarker" ]; then
            rm -f "$strMarker"
            echo "The driver is uninstalled."
        else
            echo "Error: the driver is not installed."
        fi
        ;;
    *)
        echo "Error: unknown argument '$1'."
        ;;
esac
