using System.Collections.ObjectModel;
using System.Windows.Input;

namespace RalbeTro.Utils
{
    /// <summary>
    ///     DataContext object for a menu item
    /// </summary>
    public class MenuItemViewModel
    {
        /// <summary>
        ///     Menu item header
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        ///     Optional sub-menu entries
        /// </summary>
        public ObservableCollection<MenuItemViewModel> MenuItems { get; set; }

        /// <summary>
        ///     Click command of this menu item
        /// </summary>
        public ICommand Command { get; set; }

        /// <summary>
        ///     Command parameter to Click command
        /// </summary>
        public object CommandParameter { get; set; }

        /// <summary>
        ///     Flag that determines if menu item is enabled
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        ///     Extra context provided for rendering
        /// </summary>
        public object Tag { get; set; }
    }
}
