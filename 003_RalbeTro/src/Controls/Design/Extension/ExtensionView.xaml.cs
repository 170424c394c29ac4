/*
 * Builds parts of the extension editor at run time: radio buttons for choice parameters, and a
 * grid of checkbox columns for generator schedules. The schedule grid is rebuilt from the schedule
 * view model's generator names whenever that view model raises PropertyChanged. Each row of the
 * grid gets a delete button, and its click removes that row's item from the schedule found through
 * this control's own DataContext. Adding a configuration appends an item numbered one past the
 * current highest.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using ObvoMex;
using BelviNia.Extensions;
using BelviNia.Model;

namespace RalbeTro.Controls.Design.Extension
{
    /// <summary>
    /// Interaction logic for ExtensionView.xaml
    /// </summary>
    public partial class ExtensionView : UserControl
    {
        public ExtensionView()
        {
            InitializeComponent();
        }

        void Generator_AddConfig(object sender, RoutedEventArgs e)
        {
            if ((sender as Button) is { } button 
                && button.DataContext is GeneratorScheduleViewModel gvm)
            {
                // Finds the highest existing Number, starting from 0: an empty list gives 1 for
                // the new item, and items numbered 1, 2 and 5 give 6.
                var max = gvm.ScheduleItems.Aggregate(0, (current, i) => System.Math.Max(current, i.Number));
                var item = new GeneratorScheduleItem { Number = max + 1 };
                gvm.ScheduleItems.Add(item);
            }
        }

        void Generator_DeleteConfig(object sender, RoutedEventArgs e)
        {
            if ((sender as Button) is not { } button) return;

            // The clicked button belongs to a grid row whose DataContext is the row item, so the
            // schedule is looked up through this view's ExtensionViewModel.
            var gvm = GetGeneratorScheduleViewModel(DataContext as ExtensionViewModel);
            if (gvm is null) return;

            if (button.DataContext as GeneratorScheduleItem is { } item)
                gvm.ScheduleItems.Remove(item);
        }

        void ChoiceList_Initialized(object sender, System.EventArgs e)
        {
            if ((sender as WrapPanel) is not { } panel) return;

            if (panel.DataContext is not ChoiceValueViewModel cvm) return;

            foreach (var choiceName in cvm.ChoiceValue.Choices)
            {
                // Creates one radio button per choice. Sharing the parameter's Name as GroupName
                // makes the buttons mutually exclusive, and the button matching the current Value
                // starts checked.
                var rb = new RadioButton
                {
                    Content = choiceName,
                    GroupName = cvm.ChoiceValue.Name,
                    IsChecked = choiceName == cvm.ChoiceValue.Value,
                    Margin = new Thickness(5, 3, 0, 0)
                };
                // Checking a button writes its label back as the parameter's value.
                rb.Checked += (o, args) => cvm.ChoiceValue.Value = rb.Content.ToString();
                panel.Children.Add(rb);
            }
        }

        void ListView_Initialized(object sender, System.EventArgs e)
        {
            if ((sender as ListView) is not { } view) return;

            if (view.DataContext is not GeneratorScheduleViewModel gvm) return;

            // Any property change on the schedule view model, such as GeneratorNames being
            // replaced, rebuilds every column. The direct call builds the columns once right away.
            gvm.PropertyChanged += (o, args) => UpdateGeneratorList(view, gvm);
            UpdateGeneratorList(view, gvm);
        }

        void UpdateGeneratorList(ListView view, GeneratorScheduleViewModel gvm)
        {
            // The first column shows the row number. One checkbox column follows for each
            // generator name, bound by position, so the third name binds to Generators[2]. A
            // delete-button column ends the row.
            var grid = new GridView { Columns = { new GridViewColumn { Header = "Configuration", DisplayMemberBinding = new Binding("Number") } } };
            var ind = 0;

            foreach (var generator in gvm.GeneratorNames)
                grid.Columns.Add(new GridViewColumn { Header = generator, CellTemplate = GetCheckBoxTemplate($"Generators[{ind++}]") });

            grid.Columns.Add(new GridViewColumn { CellTemplate = GetDeleteButtonTemplate() });

            view.View = grid;
        }

        GeneratorScheduleViewModel GetGeneratorScheduleViewModel(ExtensionViewModel evm)
        {
            // Returns the first generator schedule among the parameters, or null if there is none.
            return (from item in evm.ParameterViewModels.OfType<GeneratorScheduleViewModel>() select item).FirstOrDefault();
        }

        DataTemplate GetCheckBoxTemplate(string binding)
        {
            var template = new DataTemplate(typeof(CheckBox));

            var factory = new FrameworkElementFactory(typeof(CheckBox), "spfactory");
            factory.SetValue(CheckBox.IsCheckedProperty, new Binding(binding));
            factory.SetValue(MarginProperty, new Thickness { Left = -4, Top = 0, Right = -4, Bottom = 0 });
            template.VisualTree = factory;
            // Sealing the template makes it read-only before it is handed to a column.
            template.Seal();

            return template;
        }

        DataTemplate GetDeleteButtonTemplate()
        {
            var template = new DataTemplate(typeof(Button));

            var factory = new FrameworkElementFactory(typeof(Button), "spfactory");
            // Every generated button routes its Click to Generator_DeleteConfig, which reads the
            // row item from the button's DataContext.
            factory.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(Generator_DeleteConfig));
            factory.SetValue(ToolTipProperty, "Remove this configuration");
            factory.SetValue(ContentProperty, "Delete");
            template.VisualTree = factory;
            template.Seal();

            return template;
        }
    }
}
