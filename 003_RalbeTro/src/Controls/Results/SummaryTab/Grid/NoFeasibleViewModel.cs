/*
 * Summary view model built with a null sensitivity case id and an empty base-case id.
 */
namespace RalbeTro.Controls.Results.SummaryTab.Grid {
  public class NoFeasibleViewModel : ResultsSummaryViewModel {
    public NoFeasibleViewModel() : base(null, "") { }
  }
}
