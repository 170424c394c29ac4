/*
 * Plain data holder with three settable string properties and no behaviour of its own.
 */
using System.Windows.Media;

using RalbeTro;
using RalbeTro.Utils;
using JalleTro;

namespace SolsaTia
{
    public class FileItem
    {
        public string Header { get; set; }

        public string Folder { get; set; }

        public string ImageSource { get; set; }
    }
}
