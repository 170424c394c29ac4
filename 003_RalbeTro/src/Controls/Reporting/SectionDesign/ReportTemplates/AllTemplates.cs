/*
 * Discovers every concrete ReportTemplate subclass in the assembly that declares ReportTemplate,
 * and exposes instances of them and their names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalbeTro.Controls.Reporting.SectionDesign.ReportTemplates
{
    public class AllTemplates
    {
        public static IEnumerable<string> TemplateNameList { get { return TemplateList.Select(t => t.Name); } }
        public static IEnumerable<ReportTemplate> TemplateList
        {
            get
            {
                // Each enumeration rescans the assembly and creates fresh instances through public
                // parameterless constructors, so TemplateNameList builds new templates every time.
                return typeof(ReportTemplate).Assembly.GetTypes().Where(
                    t => t.IsSubclassOf(typeof(ReportTemplate)) && !t.IsAbstract).Select(t => (ReportTemplate)Activator.CreateInstance(t));
            }
        }
    }
}
