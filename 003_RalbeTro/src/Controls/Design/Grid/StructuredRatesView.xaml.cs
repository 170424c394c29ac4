/*
 * Code-behind for a rates list whose items run their own edit command when a mouse button event
 * reaches them through an event setter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using RalbeTro.Utils;
using BelviNia.Model;

namespace RalbeTro.Controls.Design.Grid
{
    public partial class StructuredRatesView : UserControl
    {
        
        public StructuredRatesView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Either check can end the handler early: the sender must be a ListViewItem, and its
        /// content must be a ConnectionRateViewModel. Otherwise nothing runs.
        /// </summary>
        private void EventSetter_OnHandler(object sender, MouseButtonEventArgs e)
        {
            ListViewItem lt = sender as ListViewItem;
            if (lt == null)
                return;
            ConnectionRateViewModel vm = (lt.Content as ConnectionRateViewModel);
            if (vm == null)
                return;
            // The view model is passed as the parameter of its own EditRateCommand.
            vm.EditRateCommand.Execute(vm);
        }
    }
   
}
