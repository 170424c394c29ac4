using BelviNia.Model;

namespace ObvoMex.Common
{
    /// <summary>
    /// A library is a collection of library items.
    /// </summary>
    public class Library
    {
        /// <summary>
        /// Both values default to empty strings and neither is validated.
        /// </summary>
        public Library(string id = "", string name = "")
        {
            Id = id;
            Name = name;
        } // Library()

        /// <summary>
        /// Immutable library id
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Human-readable library name
        /// </summary>
        public string Name { get; }
    } // Library

    /// <summary>
    /// An item that belongs to a library.
    /// </summary>
    public class LibraryItem
    {
        /// <summary>
        /// Only values are held; nothing checks that Type, Attributes and Library agree with each
        /// other. Attributes and Library default to null.
        /// </summary>
        public LibraryItem(
            string id = "",
            string name = "",
            string type = "",
            object attributes = null,
            Library library = null)
        {
            Id = id;
            Name = name;
            Type = type;
            Attributes = attributes;
            Library = library;
        } // LibraryItem()

        /// <summary>
        /// Unique identifier
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Human-readable name
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// A tag for this kind of object
        /// </summary>
        public string Type { get; }

        /// <summary>
        /// Component specific attributes
        /// </summary>
        public object Attributes { get; }

        /// <summary>
        /// Library this item belongs to
        /// </summary>
        public Library Library { get; }
    } // LibraryItem

    /// <summary>
    /// A file attached to a library item
    /// </summary>
    public class LibraryItemAttachment
    {
        /// <summary>
        /// Unlike Library and LibraryItem, an attachment's id and name can be changed after
        /// construction.
        /// </summary>
        public LibraryItemAttachment(string id = "", string name = "")
        {
            Id = id;
            Name = name;
        } // LibraryItemAttachment()

        /// <summary>
        /// Id of the attached file
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Name of the attached file
        /// </summary>
        public string Name { get; set; }
    } // LibraryItemAttachment
} // ObvoMex.Common
