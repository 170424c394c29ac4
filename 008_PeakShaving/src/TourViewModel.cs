using RalbeTro.Controls.Tour;

namespace PeakShaving
{
  /// <summary>
  /// The tour of this program's main window (Help > Take a Tour): one step per page of the window.
  /// </summary>
  public class TourViewModel : BaseTourViewModel
  {
    public TourViewModel() : base(new[] {
      new TourStep { Id = "Design", Message = "Design: set up the grid, the storage and the other components of your system.", Placement = TourStepPlacement.Screen },
      new TourStep { Id = "Calculate", Message = "Calculate: run the simulation of your design.", Placement = TourStepPlacement.Screen },
      new TourStep { Id = "Results", Message = "Results: see how much the system shaves off the peaks and what it saves.", Placement = TourStepPlacement.Screen },
      new TourStep { Id = "File", Message = "File: open, save and compare your projects.", Placement = TourStepPlacement.Screen },
      new TourStep { Id = "Help", Message = "Help: guides, support and this tour again.", Placement = TourStepPlacement.Screen },
    })
    {
    }
  }
}
