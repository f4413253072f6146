using System;
using System.Text.RegularExpressions;

namespace Gigabyte.Processor
{
    /// <summary>
    /// Reads the processor's maker and CPUID signature from the identifier Windows puts in PROCESSOR_IDENTIFIER.
    /// </summary>
    public static class ProcessorInterpretor
    {
        /// <summary>
        /// Gives the processor's maker, and its signature built from Family, Model and Stepping (0 when there is none).
        /// </summary>
        public static void GetManuature(out ProcessorVendors processorVendor, out uint cpuid)
        {
            string strIdentifier = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? string.Empty;
            processorVendor = strIdentifier.Contains("AuthenticAMD") ? ProcessorVendors.AMD : ProcessorVendors.Unknow;
            cpuid = 0;

            Match pMatch = Regex.Match(strIdentifier, @"Family (\d+) Model (\d+) Stepping (\d+)");
            if (pMatch.Success)
            {
                uint nFamily = uint.Parse(pMatch.Groups[1].Value);
                uint nModel = uint.Parse(pMatch.Groups[2].Value);
                uint nStepping = uint.Parse(pMatch.Groups[3].Value);
                cpuid = nStepping | (nModel & 0xF) << 4 | Math.Min(nFamily, 0xF) << 8 | (nModel >> 4) << 16;
                if (nFamily > 0xF)
                {
                    cpuid |= (nFamily - 0xF) << 20;
                }
            }
        }
    }
}
