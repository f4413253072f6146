/*
 * Runs the built program under dotnet as a child process with a chosen PROCESSOR_IDENTIFIER, then
 * checks its printed lines and exit code for install, uninstall, no flag, script errors, a missing
 * or unstartable script and a non-AMD processor. xUnit makes a new instance for each test, so the
 * constructor resets the script and the installed marker before every test, and Run leaves the
 * exit code in a field for the test to check afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace AMDRyzenMasterDriverCmd.Tests
{
    /// <summary>
    /// Starts the built program as a user does, with the stand-in script beside it, and reads what it prints.
    /// </summary>
    public class ProgramTests
    {
        /// <summary>
        /// ProcessorInterpretor would read this as AMD with signature 2 | 1&lt;&lt;4 | 15&lt;&lt;8
        /// | 2&lt;&lt;16 | (25-15)&lt;&lt;20 = 0xA20F12.
        /// </summary>
        private const string strAmdIdentifier = "AMD64 Family 25 Model 33 Stepping 2, AuthenticAMD";
        private readonly string strScriptPath = Path.Combine(AppContext.BaseDirectory, "DriverUtility.bat");
        private int nExitCode;

        /// <summary>
        /// Puts a fresh copy of the stand-in script beside the program, with no driver installed.
        /// </summary>
        public ProgramTests()
        {
            File.Copy(Path.Combine(AppContext.BaseDirectory, "stubs", "DriverUtility.bat"), strScriptPath, true);
            // Deleting the marker makes each test start uninstalled, whatever an earlier test left
            // behind.
            File.Delete(Path.Combine(AppContext.BaseDirectory, "DriverUtility.installed"));
        }

        /// <summary>
        /// Runs the program with the given processor identifier and arguments, keeps its exit code and returns its standard output.
        /// </summary>
        private string Run(string strIdentifier, string strArguments)
        {
            ProcessStartInfo pStartInfo = new ProcessStartInfo("dotnet", "AMDRyzenMasterDriverCmd.dll " + strArguments)
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardOutput = true
            };
            // Only the child's environment is changed, so the test process keeps its real
            // identifier.
            pStartInfo.Environment["PROCESSOR_IDENTIFIER"] = strIdentifier;
            using (Process pProcess = Process.Start(pStartInfo))
            {
                // Output is read to the end before waiting, so a full pipe cannot stall the child
                // while the test waits for it to exit.
                string strOutput = pProcess.StandardOutput.ReadToEnd();
                pProcess.WaitForExit();
                nExitCode = pProcess.ExitCode;
                return strOutput;
            }
        }

        [Fact]
        public void InstallRunsScriptAndReportsOk()
        {
            string strOutput = Run(strAmdIdentifier, "--install");
            Assert.Contains("StandardOutput: The driver is installed.", strOutput);
            Assert.EndsWith("status: Ok" + Environment.NewLine, strOutput);
        }

        [Fact]
        public void UninstallRunsScriptAndReportsOk()
        {
            // Installing first gives the uninstall something to remove.
            Run(strAmdIdentifier, "-i");
            string strOutput = Run(strAmdIdentifier, "-u");
            Assert.Contains("StandardOutput: The driver is uninstalled.", strOutput);
            Assert.EndsWith("status: Ok" + Environment.NewLine, strOutput);
        }

        [Fact]
        public void NoFlagFails()
        {
            Assert.Equal("status: failed" + Environment.NewLine, Run(strAmdIdentifier, ""));
        }

        [Fact]
        public void ErrorInScriptOutputFails()
        {
            // With no install before it, uninstalling makes the script print an error, and that
            // alone makes the status fail.
            string strOutput = Run(strAmdIdentifier, "--uninstall");
            Assert.Contains("Error: the driver is not installed.", strOutput);
            Assert.EndsWith("status: failed" + Environment.NewLine, strOutput);
        }

        [Fact]
        public void MissingScriptFails()
        {
            File.Delete(strScriptPath);
            Assert.Equal(strScriptPath + " is not exist." + Environment.NewLine + "status: failed" + Environment.NewLine, Run(strAmdIdentifier, "-i"));
        }

        [Fact]
        public void ScriptThatCannotStartPrintsReasonAndExitsWithFailure()
        {
            // Dropping the execute bit keeps the file present but unable to start.
            File.SetUnixFileMode(strScriptPath, UnixFileMode.UserRead | UnixFileMode.UserWrite);
            string strOutput = Run(strAmdIdentifier, "-i");
            Assert.Contains(strScriptPath, strOutput);
            Assert.EndsWith("status: failed" + Environment.NewLine, strOutput);
            Assert.Equal(1, nExitCode);
        }

        [Fact]
        public void OtherVendorIsUnsupported()
        {
            // Without AuthenticAMD the vendor is Unknow, and the run still ends with status Ok.
            string strOutput = Run("Intel64 Family 6 Model 158 Stepping 10, GenuineIntel", "-i");
            Assert.Equal("CPU is unsupported." + Environment.NewLine + "status: Ok" + Environment.NewLine, strOutput);
        }
    }
}
