/*
 * Reports whether a Visual Studio unit test framework assembly is loaded.
 */
using System;
using System.Linq;

namespace BelviNia.Utils
{
    public static class UnitTestDetector
    {
        /// <summary>
        /// The value is evaluated once at type initialization, so assemblies loaded afterwards are
        /// not detected.
        /// </summary>
        public static bool IsInUnitTest { get; } =
            AppDomain
                .CurrentDomain
                .GetAssemblies()
                .Select(assembly => assembly.FullName.ToLowerInvariant())
                .Any(name => name.StartsWith("microsoft.visualstudio.qualitytools.unittestframework"));
    }
}
