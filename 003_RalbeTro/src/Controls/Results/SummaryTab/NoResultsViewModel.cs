/*
 * View model for the summary case with no results. It is built like InvalidSelectionViewModel,
 * with null and an empty string, and adds a static flag that tells whether any tips exist.
 */
using System.Diagnostics.CodeAnalysis;
using Telerik.Windows.Controls;
using System.Net.Http;
using Newtonsoft.Json;
using System.Windows;
using System.Security.Policy;
using System.Windows.Controls;
using BelviNia.Model;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Shapes;
using System.Security.Cryptography;
using System.Reflection.Emit;
using BelviNia;
using SelnoVel;
using BelviNia.Utils;
using File = System.IO.File;
using Timer = System.Timers.Timer;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;

namespace RalbeTro.Controls.Results.SummaryTab
{
    public class NoResultsViewModel : ResultsSummaryViewModel
    {
        public NoResultsViewModel()
            : base(null, "")
        {
        }

        /// <summary>
        /// The flag is recomputed from the current tips count on every read, so it is true for one
        /// or more tips and false for zero.
        /// </summary>
        public static bool HasTips { get { return ControlsViewModel.DesignPage.HelpfulTips.Count > 0; } }
    }
}
