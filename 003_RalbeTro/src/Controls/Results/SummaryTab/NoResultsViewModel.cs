using System.Diagnostics.CodeAnalysis;
using RalbeTro.Controls.SelectProject;
using Telerik.Windows.Controls;
using RalbeTro.Command;
using System.Net.Http;
using Newtonsoft.Json;
using System.Windows;
using System.Security.Policy;
using BelviNia.Design;
using System.Windows.Controls;
using Telerik.Windows.Data;
using RalbeTro.ViewModel.StartViewPro;
using BelviNia.Model;
using ObvoMex.Table;
using System.IO;
using RalbeTro.Controls.Import;
using System.Xml.Serialization;
using BelviNia.UncertaintyStudy;
using System.Windows.Shapes;
using BelviNia.UncertaintyStudy.Sampling;
using System.Security.Cryptography;
using System.Reflection.Emit;
using BelviNia;
using RalbeTro.ViewModel;
using SelnoVel;
using BelviNia.Utils;
using File = System.IO.File;
using Timer = System.Timers.Timer;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;

namespace RalbeTro.Controls.Results.SummaryTab
{
    /// <summary>
    /// Summary view model shown when there are no results; like InvalidSelectionViewModel it passes
    /// null and an empty name to the base class.
    /// </summary>
    public class NoResultsViewModel : ResultsSummaryViewModel
    {
        public NoResultsViewModel()
            : base(null, "")
        {
        }

        /// <summary>
        /// Static, so it reads the shared design page tips directly and raises no change
        /// notification when the tip list changes later.
        /// </summary>
        public static bool HasTips { get { return ControlsViewModel.DesignPage.HelpfulTips.Count > 0; } }
    }
}
