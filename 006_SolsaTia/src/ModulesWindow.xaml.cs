/*
 * Lets the user switch modules on and off with checkboxes whose Tag holds a module enum name. On
 * load, each tagged checkbox is set from the module manager. After that, each check change enables
 * or disables the matching module.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BelviNia.Model;

namespace SolsaTia
{
    /// <summary>
    /// Interaction logic for ModulesWindow.xaml
    /// </summary>
    public partial class ModulesWindow : Window
    {
        /// <summary>
        /// True while Window_Loaded sets the checkboxes, so the change events this triggers do not
        /// write the same state back to the manager.
        /// </summary>
        private bool _loading;
        public ModulesWindow()
        {
            InitializeComponent();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            if (_loading)
                return;
            var cb = sender as CheckBox;
            if (cb == null)
                return;
            ModuleManager.Module module;
            // If the Tag is null or not a module name, TryParse fails and the checkbox is ignored.
            if (!Enum.TryParse((string) cb.Tag, out module))
                return;

            if (cb.IsChecked == true)
                StaticHomerBase.ModuleManager.EnableModule(module);
            else
                StaticHomerBase.ModuleManager.DisableModule(module);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            _loading = true;
            foreach (var child in StackPanel.Children)
            {
                var cb = child as CheckBox;
                ModuleManager.Module module;
                if (cb != null && Enum.TryParse((string)cb.Tag, out module))
                {
                    cb.IsChecked = StaticHomerBase.ModuleManager.Enabled(module);
                }
            }
            _loading = false;
        }
    }
}
