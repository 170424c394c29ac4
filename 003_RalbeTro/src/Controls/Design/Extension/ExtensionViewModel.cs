/*
 * Wraps a list of extension parameters for display, turning each one into the matching
 * type-specific view model in input order. Generator schedules also receive
 * ControlsViewModel.Homer and the library-view flag. A parameter of any type not tested here gets
 * no view model.
 */
using System.Collections.Generic;
using BelviNia.Extensions;

// ReSharper disable once CheckNamespace
namespace RalbeTro.Controls.Design.Extension;

public class ExtensionViewModel : ProjectViewModel
{
    public ExtensionViewModel() { }

    [System.Obsolete]
    public ExtensionViewModel(BelviNia.Extensions.Extension extension, bool inLibraryView)
    {
        // This constructor takes the name and parameters from the extension's Dispatcher and keeps
        // the extension itself.
        Name = extension.Dispatcher.Name;
        Extension = extension;
        InitializeParameters(extension.Dispatcher.Parameters, inLibraryView);
    }

    /// <summary>
    /// This constructor leaves Name and Extension unset.
    /// </summary>
    public ExtensionViewModel(List<Parameter> parameters, bool inLibraryView)
    {
        InitializeParameters(parameters, inLibraryView);
    }

    public BelviNia.Extensions.Extension Extension { get; private set; }
    public List<ParameterViewModel> ParameterViewModels { get; set; }

    private void InitializeParameters(List<Parameter> parameters, bool inLibraryView)
    {
        ParameterViewModels = new List<ParameterViewModel>();

        // The type tests are separate ifs, not else-ifs, so a parameter matching several of them
        // would add one view model per match.
        foreach (var parameter in parameters)
        {
            if (parameter is NumericalValue)
                ParameterViewModels.Add(new NumericalValueViewModel(parameter as NumericalValue));
            if (parameter is StringValue)
                ParameterViewModels.Add(new StringValueViewModel(parameter as StringValue));
            if (parameter is BooleanValue)
                ParameterViewModels.Add(new BooleanValueViewModel(parameter as BooleanValue));
            if (parameter is GeneratorSchedule)
                ParameterViewModels.Add(new GeneratorScheduleViewModel(parameter as GeneratorSchedule, ControlsViewModel.Homer, inLibraryView));
            if (parameter is FilenameValue)
                ParameterViewModels.Add(new FilenameValueViewModel(parameter as FilenameValue));
            if (parameter is ChoiceValue)
                ParameterViewModels.Add(new ChoiceValueViewModel(parameter as ChoiceValue));
        }
    }
}
