/*
 * Reads the machine field of a Windows PE executable to learn which CPU architecture it targets,
 * and checks that against the bitness of the running process. GetMachineType reads the file's
 * first 4096 bytes, follows the PE header offset stored in the DOS header, and returns the 16-bit
 * machine code as a MachineType; ExeMatchesCurrent builds its answer on that result.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace BelviNia.Utils
{
    public static class BinaryType
    {
        public enum MachineType
        {
            Native = 0x0000,
            I386 = 0x014c,
            Itanium = 0x0200,
            X64 = 0x8664,
            /// <summary>
            /// Failed is not a PE machine code; GetMachineType returns it when reading or parsing
            /// throws.
            /// </summary>
            Failed = 0x8665
        }

        public static MachineType GetMachineType(string fileName)
        {
            const int peHeaderOffset = 60;
            const int machineOffset = 4;
            var data = new byte[4096];

            try
            {
                using (Stream s = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    s.Read(data, 0, 4096);
                }

                var peOffset = BitConverter.ToInt32(data, peHeaderOffset);
                // Offset 60 holds the PE header's position, and the machine field sits 4 bytes
                // past it, after the "PE\0\0" signature. A header lying beyond the 4096-byte
                // buffer makes BitConverter throw, which ends in the catch as Failed. Codes not in
                // the enum still cast through as unnamed values.
                var machineUint = BitConverter.ToUInt16(data, peOffset + machineOffset);
                return (MachineType)machineUint;

            }
            catch (Exception e)
            {
                Trace.WriteLine("Failed to read machine type from " + fileName + ": " + e.Message);
                return MachineType.Failed;
            }

        }

        /// <summary>
        /// If incorrect, could fail to run because of registry settings.
        /// </summary>
        public static bool ExeMatchesCurrent(string path)
        {
            var type = GetMachineType(path);

            if (type == MachineType.Failed)
            {
                return true; // assume OK
            }

            if (Environment.Is64BitProcess && type == MachineType.X64)
            {
                return true;
            }

            // A 32-bit process accepts every type except X64, including Itanium and unnamed codes.
            if (!Environment.Is64BitProcess && type != MachineType.X64)
            {
                return true;
            }

            return false;
        }
    }
}
