/*
 * View model for the summary shown when the winning system is also the base case. The constructor
 * fills DesignValues from the winner synchronously, then builds the cash flow on a background
 * task. Loading stays true until that task assigns CashFlowViewModel.
 */
using System.Threading.Tasks;
using RalbeTro.Controls.Results.Graphics;
using ObvoMex.Model;
using BelviNia.Model.Parameters;
using BelviNia.Model.Results;
using System;
using System.Diagnostics;

namespace RalbeTro.Controls.Results.SummaryTab.Pro
{
  public class BaseCaseWinsViewModel : ResultsSummaryViewModel
  {
    public BaseCaseWinsViewModel(string sensitivityCaseId, string baseCaseId) : base(sensitivityCaseId, baseCaseId)
    {
      BuildDesignValues(SensitivityCase.Winner, DesignValues);
      // Errors are only traced, so CashFlowViewModel can stay null and Loading true; raising an
      // empty property name afterwards tells bindings that every property may have changed.
      new Task(() =>
      {
        try
        {
          CashFlowViewModel =
            new CashFlowViewModel(SensitivityCase.Winner.GetCashFlow(
                                                                               Brinotia.CalculatedProblem,
                                                                               ObvoMex.Model.LibraryServiceExtensions.ExtensionLibraryPathResolver), true);
        }
        catch (Exception e)
        {
          Trace.TraceError("Base case wins view model exception: " + e);
        }
        RaisePropertyChanged("Loading");
        RaisePropertyChanged(string.Empty);
      }).Start();
    }

    // Are there any tips to be shown in the UI?
    public static bool HasTips => DesignPage.HelpfulTips.Count > 0;

    /// <summary>
    ///   Gets the cash flow view model.
    /// </summary>
    public CashFlowViewModel CashFlowViewModel { get; private set; }
    public bool Loading => null == CashFlowViewModel;
  }
}
