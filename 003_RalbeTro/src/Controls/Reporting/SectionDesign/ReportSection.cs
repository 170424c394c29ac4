/*
 * Base for a selectable report section. Subclasses give a name and a check for whether the section
 * is included and checked for a result and problem. They may override GetSection or GetSubsection
 * to emit Telerik document content; otherwise both return null. Label is a bindable property, and
 * the extra-options command routes to ShowExtraOptions.
 */
using BelviNia.Model;
using BelviNia.Model.Results;
using JalleTro;
using System.Collections.Generic;
using System.Windows.Input;

namespace RalbeTro.Controls.Reporting.SectionDesign
{
    public abstract class ReportSection : ModelBase
    {
        private string _label;

        public abstract bool IncludedAndCheckedInReport(ResultModel result, SolviVelblem problem);
        public abstract string Name { get; }
        protected ReportContext Context { get; }

        protected ReportSection(ReportContext context)
        {
            Context = context;
            // The command is bound to the virtual method, so a subclass override runs through it
            // without rebinding.
            ShowExtraOptionsCommand = new RelayCommand(ShowExtraOptions, @"Show extra options");
        }

        public virtual IEnumerable<Telerik.Windows.Documents.Model.Section> GetSection(ReportContext context)
        {
            return null;
        }

        public virtual IEnumerable<Telerik.Windows.Documents.Model.Block> GetSubsection(ReportContext context)
        {
            return null;
        }

        public virtual bool IncludedButUncheckedInReport(SensitivityCase sensitivityCase)
        {
            return false;
        }

        public virtual void ShowExtraOptions()
        {
        }

        public string Label
        {
            get { return _label; }
            set { Set(ref _label, value); }
        }

        public bool IncludedInReport { get; set; }

        public virtual bool ExcludeFromToc { get { return false; } }

        /// <summary>
        /// Uses reflection and is true only when a subclass overrides the parameterless
        /// ShowExtraOptions, since the declaring type then differs from ReportSection.
        /// </summary>
        public bool HasExtraOptions { get { return GetType().GetMethod(@"ShowExtraOptions", new System.Type[] { }).DeclaringType != typeof(ReportSection); } }
        public ICommand ShowExtraOptionsCommand { get; set; }
    }
}
