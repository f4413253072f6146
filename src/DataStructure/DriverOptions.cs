/*
 * Command-line switches parsed into this class choose whether the driver utility script installs
 * or uninstalls the driver.
 */
using CommandLine;
using CommandLine.Text;

namespace AMDRyzenMasterDriverCmd.DataStructure
{
    class DriverOptions
    {
        [Option('i', "install", HelpText = "Install the driver")]
        public bool Install { get; set; }

        [Option('u', "uninstall", HelpText = "Uninstall the driver")]
        public bool Uninstall { get; set; }
    }
}
