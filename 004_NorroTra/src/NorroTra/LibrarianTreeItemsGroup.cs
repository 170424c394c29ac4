/*
 * Tree groups fed by a library service: the non-generic base holds the service, and the generic
 * subclass lists items of one model type, loading them lazily and caching them until Items is set
 * to null. It also reads and sets that type's default item through the service.
 */
using System.Collections;
using System.Collections.Generic;
using RalbeTro.Controls.Library;
using ObvoMex.Model;
using BelviNia.Model;

namespace NorroTra
{
    public class LibrarianTreeItemsGroup : TreeItemsGroup
    {
        protected readonly ILibraryService SimpleLibraryService;

        protected LibrarianTreeItemsGroup(ILibraryService library)
        {
            SimpleLibraryService = library;
        }
    }

    public class LibrarianTreeItemsGroup<T> : LibrarianTreeItemsGroup where T : class, IObjectName
    {
        public LibrarianTreeItemsGroup(ILibraryService library) : base(library)
        {
        }

        public ILibraryItem<T> DefaultItem
        {
            get { return SimpleLibraryService.GetDefault<T>(); }
            set
            {
                // A null value is ignored, so the default cannot be cleared here.
                if (value != null)
                {
                    SimpleLibraryService.SetDefault(value);
                }
            }
        }

        public new IEnumerable Items
        {
            set { base.Items = value; }
            // The list loads on first read and again after a library change has cleared it.
            get { return base.Items ?? (base.Items = SimpleLibraryService.GetItems<T>()); }
        }
    }
}
