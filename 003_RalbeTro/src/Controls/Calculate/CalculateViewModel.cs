using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelviNia.Model;
using BelviNia.Model.Calculation;
using JalleTro;
using ObvoMex.Model;
using RalbeTro.Utils;

namespace RalbeTro.Controls.Calculate
{
    /// <summary>
    /// Runs the calculation of one model through the engine and keeps what the screens show of it:
    /// whether it runs, a progress message, and the engine's errors and warnings once it is done.
    /// </summary>
    public class CalculateViewModel : ViewModelBase
    {
        private bool _calculating;
        private string _message = "";
        private decimal _progress;
        private IList<HelpfulTipItem> _errors = new List<HelpfulTipItem>();

        public CalculateViewModel(Homer homer)
        {
            Homer = homer;
        }

        /// <summary>
        /// The model that is calculated; its Results are replaced by each run.
        /// </summary>
        public Homer Homer { get; }

        /// <summary>
        /// True while a run is in progress.
        /// </summary>
        public bool Calculating
        {
            get => _calculating;
            set => Set(ref _calculating, value);
        }

        /// <summary>
        /// What the run is doing, or how it ended; empty when there is nothing to say.
        /// </summary>
        public string Message
        {
            get => _message;
            set => Set(ref _message, value);
        }

        /// <summary>
        /// Fraction of the current simulation done, from 0 to 1.
        /// </summary>
        public decimal Progress
        {
            get => _progress;
            private set => Set(ref _progress, value);
        }

        /// <summary>
        /// The errors and warnings of the last run (engine reports and failures), errors first.
        /// </summary>
        public IEnumerable<HelpfulTipItem> Errors
        {
            get => _errors;
            private set => Set(ref _errors, value.ToList());
        }

        /// <summary>
        /// Calculates the model. A failure does not throw: it ends up in Errors and Message.
        /// </summary>
        public async Task Start()
        {
            var errors = new List<HelpfulTipItem>();
            Errors = errors;
            Progress = 0;
            Calculating = true;
            Message = "Calculating...";
            try
            {
                await Homer.CalculateAsync(args =>
                {
                    Progress = args.FractonComplete;
                    Message = args.Complete
                        ? "Finishing..."
                        : $"Calculating simulation {args.Simulation}, optimization {args.Optimization}...";
                }, LibraryServiceExtensions.ExtensionLibraryPathResolver);

                var report = Homer.Results?.Report;
                if (report != null)
                {
                    foreach (var error in report.Errors.Distinct())
                    {
                        var item = HelpfulTipItem.CreateFromEngineString(error);
                        item.Level = HelpfulTipItem.Status.Error;
                        errors.Add(item);
                    }
                    errors.AddRange(report.Warnings.Distinct().Select(HelpfulTipItem.CreateFromEngineString));
                }

                Message = Homer.Cancelled ? "Calculation cancelled." : "";
            }
            catch (Exception e)
            {
                errors.Add(new HelpfulTipItem(e.Message) { Level = HelpfulTipItem.Status.Error });
                Message = "Calculation failed: " + e.Message;
            }
            finally
            {
                errors.Sort();
                Errors = errors;
                Calculating = false;
            }
        }

        /// <summary>
        /// Cancels the run in progress; Start then returns with what was calculated so far.
        /// </summary>
        public void Stop()
        {
            if (Calculating)
                Homer.CancelAsync();
        }
    }
}
