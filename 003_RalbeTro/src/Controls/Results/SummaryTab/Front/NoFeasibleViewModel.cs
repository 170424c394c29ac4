/*
 * Summary view model built with a null sensitivity case id; HasTips is true when the design page
 * lists any tips.
 */
namespace RalbeTro.Controls.Results.SummaryTab.Front {
  public class NoFeasibleViewModel : ResultsSummaryViewModel {
    public NoFeasibleViewModel() : base(null, "") { }

    public static bool HasTips => ControlsViewModel.DesignPage.HelpfulTips.Count > 0;
  }
}
