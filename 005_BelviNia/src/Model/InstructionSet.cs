using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace BelviNia.Model
{
    /// <summary>
    /// What the processor offers, as far as the operating system tells: vendor, brand string and
    /// the vector instruction sets that decide which engine build is used. On Windows the answers
    /// come from IsProcessorFeaturePresent and the processor registry key, elsewhere from
    /// /proc/cpuinfo. Whatever cannot be found out reads as false or an empty string.
    /// </summary>
    public class InstructionSet
    {
        // Processor feature numbers of IsProcessorFeaturePresent (winnt.h).
        private const uint PF_XMMI_INSTRUCTIONS_AVAILABLE = 6;
        private const uint PF_XMMI64_INSTRUCTIONS_AVAILABLE = 10;
        private const uint PF_SSE3_INSTRUCTIONS_AVAILABLE = 13;
        private const uint PF_SSSE3_INSTRUCTIONS_AVAILABLE = 36;
        private const uint PF_SSE4_1_INSTRUCTIONS_AVAILABLE = 37;
        private const uint PF_SSE4_2_INSTRUCTIONS_AVAILABLE = 38;
        private const uint PF_AVX_INSTRUCTIONS_AVAILABLE = 39;
        private const uint PF_AVX2_INSTRUCTIONS_AVAILABLE = 40;
        private const uint PF_AVX512F_INSTRUCTIONS_AVAILABLE = 41;

        private static readonly (uint Feature, string Name)[] WindowsFeatures =
        {
            (PF_XMMI_INSTRUCTIONS_AVAILABLE, "SSE"),
            (PF_XMMI64_INSTRUCTIONS_AVAILABLE, "SSE2"),
            (PF_SSE3_INSTRUCTIONS_AVAILABLE, "SSE3"),
            (PF_SSSE3_INSTRUCTIONS_AVAILABLE, "SSSE3"),
            (PF_SSE4_1_INSTRUCTIONS_AVAILABLE, "SSE4.1"),
            (PF_SSE4_2_INSTRUCTIONS_AVAILABLE, "SSE4.2"),
            (PF_AVX_INSTRUCTIONS_AVAILABLE, "AVX"),
            (PF_AVX2_INSTRUCTIONS_AVAILABLE, "AVX2"),
            (PF_AVX512F_INSTRUCTIONS_AVAILABLE, "AVX512F"),
        };

        // /proc/cpuinfo flag names, in the same order and with the same display names.
        private static readonly (string Flag, string Name)[] LinuxFeatures =
        {
            ("sse", "SSE"),
            ("sse2", "SSE2"),
            ("pni", "SSE3"),
            ("ssse3", "SSSE3"),
            ("sse4_1", "SSE4.1"),
            ("sse4_2", "SSE4.2"),
            ("avx", "AVX"),
            ("avx2", "AVX2"),
            ("avx512f", "AVX512F"),
        };

        private readonly HashSet<string> _features = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public InstructionSet()
        {
            Vendor = string.Empty;
            Brand = string.Empty;
            try
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    ProbeWindows();
                }
                else
                {
                    ProbeProcCpuInfo();
                }
            }
            catch (Exception e)
            {
                // A failed probe only means the features are unknown; they stay reported as absent.
                Trace.WriteLine("InstructionSet: processor probe failed: " + e.Message);
            }
        }

        /// <summary>
        /// The vendor id, such as "GenuineIntel" or "AuthenticAMD"; empty when unknown.
        /// </summary>
        public string Vendor { get; private set; }

        /// <summary>
        /// The processor brand string; empty when unknown.
        /// </summary>
        public string Brand { get; private set; }

        public bool AVX => Has("AVX");
        public bool AVX2 => Has("AVX2");

        /// <summary>
        /// The detected features, space separated, from the narrowest to the widest.
        /// </summary>
        public string Features => string.Join(" ", WindowsFeatures.Select(x => x.Name).Where(Has));

        private bool Has(string name) => _features.Contains(name);

        private void ProbeWindows()
        {
            foreach (var (feature, name) in WindowsFeatures)
            {
                if (IsProcessorFeaturePresent(feature))
                {
                    _features.Add(name);
                }
            }

            using (var key = Registry.LocalMachine.OpenSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\0"))
            {
                Vendor = (key?.GetValue("VendorIdentifier") as string)?.Trim() ?? string.Empty;
                Brand = (key?.GetValue("ProcessorNameString") as string)?.Trim() ?? string.Empty;
            }
        }

        private void ProbeProcCpuInfo()
        {
            const string cpuInfo = "/proc/cpuinfo";
            if (!File.Exists(cpuInfo)) return;

            // Only the first processor block is read; all cores of one machine report the same.
            foreach (var line in File.ReadLines(cpuInfo))
            {
                if (string.IsNullOrWhiteSpace(line)) break;
                var colon = line.IndexOf(':');
                if (colon < 0) continue;
                var name = line.Substring(0, colon).Trim();
                var value = line.Substring(colon + 1).Trim();
                switch (name)
                {
                    case "vendor_id":
                        Vendor = value;
                        break;
                    case "model name":
                        Brand = value;
                        break;
                    case "flags":
                        var flags = new HashSet<string>(value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                        foreach (var (flag, featureName) in LinuxFeatures)
                        {
                            if (flags.Contains(flag)) _features.Add(featureName);
                        }
                        break;
                }
            }
        }

        [DllImport("kernel32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool IsProcessorFeaturePresent(uint processorFeature);

        public override string ToString()
        {
            return $"CPU: {Vendor} {Brand}; features: {Features}";
        }
    }
}
