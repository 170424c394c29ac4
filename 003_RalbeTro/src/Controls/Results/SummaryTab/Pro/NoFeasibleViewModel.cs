using RalbeTro.Controls.Results.Graphics;

namespace RalbeTro.Controls.Results.SummaryTab.Pro
{
  /// <summary>
  ///   Shows when there are no feasible systems to show in the systems detail area
  /// </summary>
  public class NoFeasibleViewModel: ResultsSummaryViewModel
  {
    /// <summary>
    /// With a null sensitivity id the lookup finds no case, so both design lists stay empty.
    /// </summary>
    public NoFeasibleViewModel() : base(null, "")
    {
    }

    // Are there any tips to be shown in the UI?
    public static bool HasTips => DesignPage.HelpfulTips.Count > 0;
  }
}
