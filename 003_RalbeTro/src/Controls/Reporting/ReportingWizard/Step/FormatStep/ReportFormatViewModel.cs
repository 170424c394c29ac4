/*
 * Wraps one ReportFormat as a selectable list item: IsSelected feeds
 * ReportFormatStepViewModel.ReportFormat, and DisplayString shows the format name in upper case.
 */
using RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates;
using JalleTro;

namespace RalbeTro.Controls.Reporting.ReportingWizard.Step.FormatStep
{
    public class ReportFormatViewModel : ViewModelBase
    {
        bool _isSelected;

        public ReportFormat Choice { get; }

        public ReportFormatViewModel(ReportFormat format)
        {
            Choice = format;
        }

        public bool IsSelected
        {
            get => _isSelected;
            set { Set(ref _isSelected, value); }
        }

        public string DisplayString => Choice.ToString().ToUpper();
    }
}
