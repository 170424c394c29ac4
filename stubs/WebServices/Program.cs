// Starts the stand-ins for the model's web services (see WebServicesHost) for a run of the program:
// WebServices.exe [port] [data folder] [upload folder]; the program's service base addresses are then set to the printed address.
using System;
using System.IO;

namespace WebServices
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 0;
            var data = args.Length > 1 ? args[1] : WebServicesHost.DefaultDataFolder;
            var uploads = args.Length > 2 ? args[2] : Path.Combine(Path.GetTempPath(), "WebServicesUploads");
            using (var host = new WebServicesHost(data, uploads, port))
            {
                Console.WriteLine(host.Address);
                Console.WriteLine("Press Enter to stop.");
                Console.ReadLine();
            }
        }
    }
}
