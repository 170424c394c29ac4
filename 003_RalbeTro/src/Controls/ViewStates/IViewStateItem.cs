namespace RalbeTro.Controls.ViewStates
{
    /// <summary>
    /// Marker for a piece of saved view state (plot colours, ranges, report section settings),
    /// stored by key in ViewState.ReportSectionSettings and handed back through ISaveViewState.
    /// </summary>
    public interface IViewStateItem
    {
    }
}
