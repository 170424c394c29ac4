extern alias PeakShavingExe;

namespace SolsaTia
{
    /// <summary>
    /// The main view model of this program is the one of 008_PeakShaving (joined, not copied): it creates the model and
    /// the pages, handles the command line and offers everything App uses (Initialize, RequestClose, ExitExecuted,
    /// SaveCommand, ReadyToExit, AutoSaveManager, TraceBuffer, the Trace* helpers, StartupSuggestionsCommand). Its file
    /// dialogs and links switch on ModuleManager.PeakShaving, which this program's licence never enables, so here they
    /// work on .homer files. MainWindow.xaml creates it as the window's DataContext.
    /// </summary>
    public class MainWindowViewModel : PeakShavingExe::PeakShaving.MainWindowViewModel
    {
    }
}
