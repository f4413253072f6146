using System;
using System.IO;

namespace Gigabyte.SystemManagement
{
    /// <summary>
    /// The folder that holds the running program, and a way to make it the current directory.
    /// </summary>
    public class WorkingDirectory
    {
        /// <summary>
        /// The folder that holds the running program.
        /// </summary>
        public string ExeDirectory { get; } = AppContext.BaseDirectory;

        /// <summary>
        /// Makes the program's folder the current directory.
        /// </summary>
        public void Change2ExeDirectory()
        {
            Directory.SetCurrentDirectory(ExeDirectory);
        }
    }
}
