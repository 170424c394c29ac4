// Starts the stand-in of the component-library server (see LibraryServerHost) for a run of the programs:
// LibraryServer.exe [port] [store folder] [data folder]; LibraryHttpClient.LibraryBaseAddress and ResourceService.BaseAddress
// are then set to the printed address.
using System;
using System.IO;

namespace LibraryServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 0;
            var store = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "LibraryServerStore");
            var data = args.Length > 2 ? args[2] : LibraryServerHost.DefaultDataFolder;
            using (var host = new LibraryServerHost(data, store, port))
            {
                Console.WriteLine(host.Address);
                Console.WriteLine("Press Enter to stop.");
                Console.ReadLine();
            }
        }
    }
}
