using System;
using System.Windows.Input;
using RalbeTro.Utils.ContextHelp;
using JalleTro;
using BelviNia.Model;
using BelviNia.Model.Resources;

namespace RalbeTro.Controls.Design
{
    /// <inheritdoc cref="ControlsViewModel" />
    /// <summary>
    /// Base class for component design view models.
    /// </summary>
    public class DesignViewModel : ControlsViewModel
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public DesignViewModel()
        {
            // The command parameter must be a string or null; a cast from any other type throws.
            RemoveCommand = new RelayCommand(o => Remove((string)o), "DVM Remove");
            SaveToLibraryCommand = new RelayCommand(o => SaveToLibrary(), "DVM SaveToLibrary");
        }

        /// <summary>
        /// Name of the component.
        /// </summary>
        public virtual string Name { get; protected set; }

        /// <summary>
        /// Command for removing a design component.
        /// </summary>
        public ICommand RemoveCommand { get; set; }

        /// <summary>
        /// Command for saving a design component to the library.
        /// </summary>
        public ICommand SaveToLibraryCommand { get; set; }

        /// <summary>
        /// Returns whether or not the Remove button for the current item should be shown.
        /// </summary>
        public virtual bool Removable => true;

        /// <summary>
        /// The base class supplies no help; derived types override this to provide it.
        /// </summary>
        public virtual ContextHelpViewModel HelpInfo { get; }

        /// <summary>
        /// Gets the derived type of IObjectName
        /// </summary>
        public virtual IObjectName GetItem()
        {
            // The base class has no item; each derived class must override this before it is
            // called.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the manufacturer.
        /// </summary>
        /// <returns>Manufacturer.</returns>
        public virtual Manufacturer GetManufacturer()
        {
            // The base class has no manufacturer; each derived class must override this before it
            // is called.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removes the design.
        /// </summary>
        /// <param name="design">Design to remove.</param>
        protected virtual void Remove(string design)
        {
            // The remove command calls this, so a derived class without an override throws when
            // Remove is clicked.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Save component to library.
        /// </summary>
        protected virtual void SaveToLibrary()
        {
            // The save command calls this, so a derived class without an override throws when Save
            // is clicked.
            throw new NotSupportedException();
        }
    }
}
