using System.Diagnostics;
using System.Threading.Tasks;

namespace Gigabyte.SystemManagement
{
    /// <summary>
    /// Starts a program with its standard output and error redirected.
    /// </summary>
    public class AppProcessRedirection
    {
        /// <summary>
        /// The program to start.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Starts FilePath with the given arguments, waits for it to end and hands back what it wrote.
        /// </summary>
        /// <param name="bShowWindow">Whether the started program gets a window of its own.</param>
        public void Start(bool bShowWindow, string strArguments, out string strStdOutput, out string strStdError)
        {
            ProcessStartInfo pStartInfo = new ProcessStartInfo(FilePath, strArguments)
            {
                UseShellExecute = false,
                CreateNoWindow = !bShowWindow,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };

            using (Process pProcess = Process.Start(pStartInfo))
            {
                // Standard error is read on its own task, so a full pipe on either side cannot block the other.
                Task<string> pStdErrorTask = pProcess.StandardError.ReadToEndAsync();
                strStdOutput = pProcess.StandardOutput.ReadToEnd();
                pProcess.WaitForExit();
                strStdError = pStdErrorTask.Result;
            }
        }
    }
}
