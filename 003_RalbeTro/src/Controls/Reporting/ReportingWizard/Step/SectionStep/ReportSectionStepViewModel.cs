/*
 * Section-selection step that keeps per-template section choices in the shared ControlsViewModel
 * state. LoadViewStates runs from the constructor; it restores each section's included flag and
 * ISaveViewState settings and reorders Context.Sections to the saved order. SaveViewStates is
 * called by the format step's Finish and writes these back. Both methods compute the default
 * inclusion from the first result problem of the proposed system results.
 */
using System.Linq;
using RalbeTro.Controls.Reporting.SectionDesign;
using RalbeTro.Controls.ViewStates;

namespace RalbeTro.Controls.Reporting.ReportingWizard.Step.SectionStep
{
    public class ReportSectionStepViewModel : ReportWizardStepViewModel
    {
        public override bool ReadyForNext => true;

        public ReportSectionStepViewModel(ReportContext context) : base(context) 
        {
            LoadViewStates();
        }

        public void SaveViewStates()
        {
            var reportViewState = GetReportViewState();

            // The order is rebuilt from scratch on each save and lists only included sections;
            // excluded ones are merged back in by position on load.
            reportViewState.ReportSectionsOrder.Clear();

            foreach (var section in Context.Sections)
            {
                //Ensures we only save the section included in report when section is overridden.
                if (section.IncludedInReport != section.IncludedAndCheckedInReport(
                    Context.ProposedSystemResults.OptimizationCase.Result, 
                    Context.ProposedSystemResults.DetailedResults.ResultProblems[0]) ||
                    reportViewState.ReportSectionsIncluded.ContainsKey(section.Label))
                {
                    // A flag is stored only when it differs from the computed default or was
                    // stored before, so once a user overrides a section, the choice keeps being
                    // tracked even if later set back to the default.
                    reportViewState.ReportSectionsIncluded.SetEntry(section.Label, section.IncludedInReport);
                }

                if (section is ISaveViewState view)
                {
                    IViewStateItem state = view.GetViewState();
                    if (state != null)
                    {
                        reportViewState.ReportSectionSettings.SetEntry(section.Label, state);
                    }   
                }

                if (section.IncludedInReport)
                {
                    reportViewState.ReportSectionsOrder.Add(section.Label);
                }
            }
        }

        public void LoadViewStates()
        {
            // Without a state object nothing can be looked up, so the sections keep their current
            // flags and order.
            if (ControlsViewModel.State == null) return;

            var reportViewState = GetReportViewState();

            foreach (var section in Context.Sections)
            {
                // A saved flag wins; otherwise the default from IncludedAndCheckedInReport is
                // used.
                section.IncludedInReport = reportViewState.ReportSectionsIncluded.ContainsKey(section.Label) ? 
                    reportViewState.ReportSectionsIncluded[section.Label] :
                    section.IncludedAndCheckedInReport(
                        Context.ProposedSystemResults.OptimizationCase.Result,
                        Context.ProposedSystemResults.DetailedResults.ResultProblems[0]);

                if (section is ISaveViewState view)
                {
                    if (reportViewState.ReportSectionSettings.ContainsKey(section.Label))
                    {
                        view.SetViewState(reportViewState.ReportSectionSettings[section.Label]);
                    }
                    
                }
            }


            //Handle left over sections
            for (int i = 0; i < Context.Sections.Count; i++)
            {
                // Labels missing from the saved order are inserted at their current index, which
                // also changes the stored list; for example, saved [C,A] with sections [A,B,C]
                // becomes [C,B,A].
                if (!reportViewState.ReportSectionsOrder.Contains(Context.Sections[i].Label))
                {
                    //Find correct position to insert
                    reportViewState.ReportSectionsOrder.Insert(i, Context.Sections[i].Label);
                }
            }

            int j = 0;
            foreach (var item in reportViewState.ReportSectionsOrder)
            {
                var viewState = Context.Sections.FirstOrDefault(s => s.Label == item);
                // Saved labels with no matching section are skipped without advancing j.
                if (viewState == null || j >= Context.Sections.Count) continue;
                //Move to its place in merged ViewSettings order
                var contextIndex = Context.Sections.IndexOf(viewState);
                // Each found section moves to the next slot: continuing the example, C moves to 0
                // giving [C,A,B], then B moves to 1 giving [C,B,A], and A stays at 2.
                Context.Sections.Move(contextIndex, j++);
            }
        }
    }

}
