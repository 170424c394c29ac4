/*
 * Contract for a library entry that has a name, raises property-change events, and carries its
 * data as IObjectName.
 */
using BelviNia.Model;
using System;
using System.ComponentModel;

namespace ObvoMex.Model
{
    public interface ILibraryItem : IObjectName, INotifyPropertyChanged
    {
        ObvoMex.Common.Library Library { get; set; }
        string Id { get; set; }
        IObjectName Data { get; set; }
        Type Type { get; }
        bool IsReadOnly { get; }
        bool IsQuickPick { get; set; }
        Attributes.IAttribute Attributes { get; set; }

        void Write();
        void Cache();
    }
    public interface ILibraryItem<T> : ILibraryItem where T : class, IObjectName
    {
        /// <summary>
        /// Hides the base Data so callers of the generic form get T directly.
        /// </summary>
        new T Data { get; set; }
    }
}
