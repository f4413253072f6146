/*
 * Checks that the machine has an AMD processor, Windows 6.2 or later and a 64-bit process, then
 * parses the install or uninstall switch and runs DriverUtility.bat from the executable's
 * directory with "-i" or "-u". The script's standard output decides the result: any "Error" in it,
 * in any case, counts as failure. Every path through Main ends in the finally block, which prints
 * a single status line.
 */
using Gigabyte.SystemManagement;
using Gigabyte.Processor;
using AMDRyzenMasterDriverCmd.DataStructure;
using System;
using System.IO;


namespace AMDRyzenMasterDriverCmd
{
    internal class Program
    {
        static void Main(string[] args)
        {
            // Exit status is printed in the finally block from this value: 0 prints "status: Ok",
            // anything else prints "status: failed". The process exit code is set only when an
            // exception is caught.
            int nRetValue = -1;
            string strArguments = string.Empty;
            string strDriverUtilityPath = string.Empty;
            uint cpuid = 0;
            ProcessorVendors processorVendor = ProcessorVendors.Unknow;
            string strStdOutput = string.Empty;
            string strStdError = string.Empty;
            WorkingDirectory pWorkingDirectory = null;

            try
            {
                // The same instance later supplies ExeDirectory, the folder where the batch script
                // must be found.
                pWorkingDirectory = new WorkingDirectory();
                pWorkingDirectory.Change2ExeDirectory();

                // Only the vendor result is checked below.
                ProcessorInterpretor.GetManuature(out processorVendor, out cpuid);
                if (processorVendor != ProcessorVendors.AMD)
                {
                    Console.WriteLine("CPU is unsupported.");
                    // An unsupported platform is not a failure: nRetValue 0 makes the finally
                    // block print "status: Ok", and the exit code is left unchanged.
                    nRetValue = 0;
                    return;
                }

                // Windows 8 (6.2) or later is required
                if (Environment.OSVersion.Version.Major < 6)
                {
                    Console.WriteLine(string.Format("Microsoft Windows is unsupported.(Major={0}, Minor={1})", Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor));
                    nRetValue = 0;
                    return;
                }

                // For example, version 6.1 is rejected here, while 6.2 passes.
                if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor < 2)
                {
                    Console.WriteLine(string.Format("Microsoft Windows is unsupported.(Major={0}, Minor={1})", Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor));
                    nRetValue = 0;
                    return;
                }

                // IntPtr.Size is the pointer size of the running process: 4 bytes in a 32-bit
                // process and 8 in a 64-bit one.
                if ( IntPtr.Size < 8)
                {
                    Console.WriteLine("Microsoft Windows 32-bit version is unsupported.");
                    nRetValue = 0;
                    return;
                }
                
                nRetValue = 0;
                DriverOptions driverOption = new DriverOptions();
                // ParseArguments fills driverOption from args and returns false when the arguments
                // cannot be parsed, which leads to the failed status.
                if (CommandLine.Parser.Default.ParseArguments(args, driverOption))
                {
                    // Running with neither switch counts as a failure, although nothing is printed
                    // before the status line.
                    if (driverOption.Install == false && driverOption.Uninstall == false)
                    {
                        nRetValue = 1;
                        return;
                    }

                    // If both switches are given, install wins because it is checked first.
                    if (driverOption.Install == true)
                    {
                        strArguments = "-i";
                    }
                    else if (driverOption.Uninstall == true)
                    {
                        strArguments = "-u";
                    }

                    // The script path is built from the executable's directory, so it does not
                    // depend on the caller's current directory.
                    strDriverUtilityPath = Path.Combine(pWorkingDirectory.ExeDirectory, "DriverUtility.bat");

                    if (!File.Exists(strDriverUtilityPath))
                    {
                        Console.WriteLine(string.Format("{0} is not exist.", strDriverUtilityPath));
                        nRetValue = 1;
                        return;
                    }

                    AppProcessRedirection appProcessRedirection = new AppProcessRedirection()
                    {
                        FilePath = strDriverUtilityPath
                    };
                    
                    // Standard output and standard error of the script come back as strings
                    // through the out parameters.
                    appProcessRedirection.Start(false, strArguments, out strStdOutput, out strStdError);

                    if (!string.IsNullOrEmpty(strStdOutput) && !string.IsNullOrWhiteSpace(strStdOutput))
                    {
                        Console.WriteLine(string.Format("StandardOutput: {0}", strStdOutput));

                        // For example, output containing "install error" gives 1. If the output is
                        // empty or only whitespace, this line is skipped and nRetValue stays 0.
                        nRetValue = strStdOutput.IndexOf("Error", StringComparison.InvariantCultureIgnoreCase) >= 0 ?  1 : 0;
                    }
                    // Standard error is only printed; it never changes the status.
                    if (!string.IsNullOrEmpty(strStdError) && !string.IsNullOrWhiteSpace(strStdError))
                    {
                        Console.WriteLine(string.Format("StandardError: {0}", strStdError));
                    }
                }
                else
                {
                    nRetValue = 1;
                }
            }
            catch (Exception pException)
            {
                // Any exception becomes a failure: its message is printed, the process exits with
                // code 1, and the finally block still prints the status.
                Console.WriteLine(pException.Message);
                Environment.ExitCode = 1;
                nRetValue = -1;
                return;
            }
            finally
            {
                if (nRetValue == 0)
                {
                    Console.WriteLine("status: Ok");
                }
                else
                {
                    Console.WriteLine("status: failed");
                }
            }
        }
    }
}
