/*
 * Carries shared state for building library items: a log, the manufacturer list fetched once from
 * the service at construction, and the group and items currently being worked on.
 */
using ObvoMex.Model;
using BelviNia.Model.Resources;
using System.Collections.Generic;
using System.Text;

namespace ObvoMex.Utils
{
    public class LibraryBuilderContext
    {
        public LibraryBuilderContext(ILibraryService service, bool promptBeforeChanges = false)
        {
            Log = new StringBuilder();
            Manufacturers = service.GetItems<Manufacturer>();
            PromptBeforeChanges = promptBeforeChanges;
        }

        public bool PromptBeforeChanges { get; }
        public StringBuilder Log { get; }

        /// <summary>
        /// These are settable and stay null until a caller assigns them.
        /// </summary>
        public LibraryGroup Group { get; set; }
        public List<LibraryItem> CurrentItems { get; set; }
        public LibraryItem CurrentItem { get; set; }
        public IList<ILibraryItem<Manufacturer>> Manufacturers { get; }
    }
}
