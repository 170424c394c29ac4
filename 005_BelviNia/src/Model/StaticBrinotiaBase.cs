/*
 * Keeps process-wide settings for the application: the engine and library paths, the user and
 * license folders, the product kind, version details and one shared telemetry client. The static
 * constructor runs once, on first use of the class. It starts a telemetry session and picks the
 * install folder. From that folder it sets Library and Engine, reports the CPU details, and then
 * calls ChooseUserDirectory. Reading Engine can hand back an AVX build of the executable instead
 * of the stored path, depending on AvxEngine and the CPU flags in InstructionSet.
 */
using BelviNia.Utils;
using Microsoft.ApplicationInsights;
using System;
using System.Collections.Generic;
using System.IO;


namespace BelviNia.Model
{
    public static class StaticBrinotiaBase
    {
        /// <summary>
        /// Static field initializers run before the static constructor body, so this is ready when
        /// the constructor reads its Vendor, Brand and Features.
        /// </summary>
        public static readonly InstructionSet InstructionSet = new InstructionSet();

        public static MidpointRounding RoundStyle { get; set; }

        public static int Precision { get; set; }

        public static string Library { get; set; }

        public static string EngineWD { get; set; }

        private static string _testInstall = @"C:\Program Files (x86)\GaldaNo\BRINOTIA Pro TEST";

        private static string _engine;

        public static string Engine
        {
            get
            {
                // With AvxEngine off, the stored path is returned exactly as it was set.
                if (!AvxEngine)
                    return _engine;

                
                    // AVX2 is tested before AVX. If the AVX2 executable is missing, the plain
                    // engine is returned and no AVX build is looked for.
                    if (InstructionSet.AVX2)
                    {
                        // Example: "C:\X\brinotia.exe" becomes "C:\X\brinotia_avx2.exe" in the same
                        // folder.
                        var avx2Engine = Path.GetDirectoryName(_engine) + @"\" + Path.GetFileNameWithoutExtension(_engine) + "_avx2.exe";
                        // The trace line is written on every read of Engine, not only when the
                        // path changes.
                        System.Diagnostics.Trace.WriteLine("Engine: AVX2");
                        if (File.Exists(avx2Engine))
                            return avx2Engine;
                        return _engine;
                    }
                    if (InstructionSet.AVX)
                    {
                        var avxEngine = Path.GetDirectoryName(_engine) + @"\" + Path.GetFileNameWithoutExtension(_engine) + "_avx.exe";
                        System.Diagnostics.Trace.WriteLine("Engine: AVX");
                        if (File.Exists(avxEngine))
                            return avxEngine;
                        return _engine;
                    }
                   
                return _engine;
            }

            set => _engine = value;
        }

        /// <summary>
        /// PeakShaving takes precedence: it gives Grid. Otherwise FrontOfTheMeter gives Front, and
        /// neither gives Pro. RetScreen is never returned here.
        /// </summary>
        public static ProductKind CurrentProduct => !ModuleManager.PeakShaving ? !ModuleManager.FrontOfTheMeter ? ProductKind.Pro : ProductKind.Front : ProductKind.Grid;

        public static readonly ModuleManager ModuleManager = new ModuleManager();

        public static bool PreserveArtifacts { get; set; }

        public static string Username { get; set; }

        public static bool AvxEngine
        {
            get => Globals.AvxEngine;
            set => Globals.AvxEngine = value;
        }

        private static string _version;

        /// <summary>
        /// Setting the version also stamps it onto the shared telemetry client, so events sent
        /// later carry it.
        /// </summary>
        public static string Version
        {
            get => _version;
            set
            {
                _version = value;
                TelemetryClient.Context.Component.Version = _version;
            }
        }
        public static string MajorVersion { get; set; }
        public static string AssemblyVersion { get; set; }

        public static bool DownloadAds { get; set; }

        public static int OverallListSize { get; set; }

        public static string Email { get; set; }

        public static class Max
        {
            public const int Generator = 20;
            public const int Pv = 10;
            public const int WindTurbine = 10;
            public const int Hydroelectric = 1;
            public const int Hydrokinetic = 1;
            public const int Custom = 10;
            public const int Storage = 10;
            public const int Converter = 1;
            public const int Grid = 1;
            public const int Utility = 10;
            public const int HydrogenTank = 1;
            public const int Reformer = 1;
            public const int Electrolyzer = 1;
            public const int Boiler = 1;
            public const int ThermalLoadController = 1;
            public const int Flywheel = 1;
        }


        public static string UserDirectory { get; private set; }

        /// <summary>
        /// Built from UserDirectory on every read, so it follows any later change to UserDirectory
        /// or to PeakShaving.
        /// </summary>
        public static string LicenseDirectory
        {
            get
            {
                var productFolder = ModuleManager.PeakShaving ? "LicenseGrid" : "License";

                return Path.Combine(UserDirectory, productFolder);
            }
        }

        public static bool UseAppData { get; set; }

        public static TelemetryClient TelemetryClient { get; } = new TelemetryClient();


        public static bool CantWriteToUserDirectory { get; private set; }

        static StaticBrinotiaBase()
        {
            // A new GUID is used for each process, so every run reports as its own telemetry
            // session.
            TelemetryClient.Context.Session.Id = Guid.NewGuid().ToString();
            TelemetryClient.Context.Device.OperatingSystem = Environment.OSVersion.ToString();
            OverallListSize = 200;

            // The application's base directory is the default install folder.
            var currentDir = AppDomain.CurrentDomain.BaseDirectory;
            

            // When no brinotia.exe sits beside the app, the fixed test install is used, but only if
            // it holds brinotia.exe too. Otherwise the base directory is kept.
            if (!File.Exists(Path.Combine(currentDir, "brinotia.exe")))
            {
                if (File.Exists(Path.Combine(_testInstall, "brinotia.exe")))
                {
                    currentDir = _testInstall;
                }

            }

            // Library and Engine both hang off the chosen folder; Engine stores the plain path,
            // and any AVX swap happens only when it is read.
            Library = Path.Combine(currentDir, "Library");
            Engine = Path.Combine(currentDir, "brinotia.exe");
            var properties = new Dictionary<string, string>
            {
                ["Vendor"] = InstructionSet.Vendor,
                ["Brand"] = InstructionSet.Brand,
                ["Features"] = InstructionSet.Features
            };

            TelemetryClient.TrackEvent("CPU", properties);
            System.Diagnostics.Trace.WriteLine(InstructionSet);
            // Runs last, once the paths and telemetry are in place.
            ChooseUserDirectory();
        }

        /// <summary>
        /// Tries the folder picked by the current UseAppData flag. If that folder can't be written,
        /// the flag is flipped and the other folder is tried. A flip that succeeds stays in
        /// UseAppData. If both fail, CantWriteToUserDirectory is set, UserDirectory is left on the
        /// second candidate, and no license folder is created.
        /// </summary>
        public static void ChooseUserDirectory()
        {
            CantWriteToUserDirectory = false;
            SetUserDirectory();
            if (!IsDirectoryWritable(UserDirectory))
            {
                //try other directory
                UseAppData = !UseAppData;
                SetUserDirectory();
                if (!IsDirectoryWritable(UserDirectory))
                {
                    //failed all options
                    CantWriteToUserDirectory = true;
                    return;
                }
            }
            // The license folder sits under the user folder, so the user folder is ensured first.
            if (!Directory.Exists(UserDirectory)) Directory.CreateDirectory(UserDirectory);

            if (!Directory.Exists(LicenseDirectory)) Directory.CreateDirectory(LicenseDirectory);
        }

        public static void SetUserDirectory()
        {
            // UseAppData true selects the local application data folder; false selects the
            // personal documents folder.
            UserDirectory = UseAppData ? UserDirectory1 : UserDirectory2;
        }

        public static string UserDirectory1 => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BRINOTIA Energy");
        public static string UserDirectory2 => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "BRINOTIA Energy");

        /// <summary>
        /// Tests for write access by actually writing, not by reading permissions. Any exception,
        /// from creating the folder or the file, yields false.
        /// </summary>
        public static bool IsDirectoryWritable(string dirPath)
        {
            try
            {

                if (!Directory.Exists(dirPath))
                {
                    // Creating the folder stays as a side effect even when the file write that
                    // follows fails.
                    Directory.CreateDirectory(dirPath);
                }
                // A file with a random name, a one-byte buffer and DeleteOnClose is removed when
                // it is disposed, so the probe leaves nothing behind.
                using (var fs = File.Create(Path.Combine(dirPath,
                    Path.GetRandomFileName()),
                    1, FileOptions.DeleteOnClose))
                { }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static Globals Globals => Globals.Instance;

        public enum ProductKind
        {
            Pro,
            Grid,
            Front,
            RetScreen
        }
    }
}
