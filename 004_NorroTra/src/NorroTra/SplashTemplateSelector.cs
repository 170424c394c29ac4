/*
 * Picks a splash template for an item selection view model by its type argument, using a resource
 * key named for that type or DefaultTemplate when none matches. The lookup starts at the
 * container, so each key must be reachable from its resource scope. FindResource throws when a key
 * is missing, so every name used here, DefaultTemplate included, must exist as a resource.
 * Thirteen types get their own template.
 */
using System.Windows;
using System.Windows.Controls;
using ObvoMex.Model;
using BelviNia.Model.Components;
using BelviNia.Model.Components.ElectricVehicle;
using BelviNia.Model.Components.Utility;
using BelviNia.Model.Components.Storage;
using BelviNia.Model.Incentives;

namespace NorroTra
{
    public class SplashTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;
            // A container that is not a FrameworkElement, or a null item, gets no template.
            if (element == null || item == null)
            {
                return null;
            }
            
            string templateName = "DefaultTemplate";
            // The first matching test wins, and a subclass of a tested type matches as well.
            // Example: an ItemSelectionViewModel<PV> fails the Generator test and gets
            // PvSplashTemplate, while a selection over any other type, or any other object, keeps
            // DefaultTemplate.
            if (item is ItemSelectionViewModel<Generator>)
            {
                templateName = "GeneratorSplashTemplate";
            }
            else if (item is ItemSelectionViewModel<PV>)
            {
                templateName = "PvSplashTemplate";
            }
            else if (item is ItemSelectionViewModel<Converter>)
            {
                templateName = "ConverterSplashTemplate";
            }
            else if (item is ItemSelectionViewModel<Storage>)
            {
                templateName = "StorageSplashTemplate";
            }
            else if (item is ItemSelectionViewModel<WindTurbine>)
            {
                templateName = "WindTurbineSplashTemplate";
            }
            else if (item is ItemSelectionViewModel<Incentive>)
            {
                templateName = "IncentiveSplashTemplate";
            }
            else if (item is ItemSelectionViewModel<BelviNia.Model.DemandResponseProgram>)
            {
                templateName = "DemandResponseSplashTemplate";
            }
            else if (item is ItemSelectionViewModel<BelviNia.Model.Components.Utility.Utility>)
            {
                templateName = "UtilitySplashTemplate";
            }
            else if (item is ItemSelectionViewModel<EvCharger>)
            {
                templateName = "EvChargerSplashTemplate";
            }
            else if (item is ItemSelectionViewModel<BelviNia.Model.RevenueStreams.Contracted.ContractedRevenueStream>)
            {
                templateName = "ContractedRevenueStreamSplashTemplate";
            }
            else if (item is ItemSelectionViewModel<BelviNia.Model.RevenueStreams.Energy.EnergyMarket>)
            {
                templateName = "EnergyMarketSplashTemplate";
            }
            else if (item is ItemSelectionViewModel<BelviNia.Model.RevenueStreams.Capacity.CapacityMarket>)
            {
                templateName = "CapacityMarketSplashTemplate";
            }
            else if (item is ItemSelectionViewModel<BelviNia.Model.RevenueStreams.Regulation.RegulationMarket>)
            {
                templateName = "RegulationMarketSplashTemplate";
            }

            // Yields null when the resource found is not a DataTemplate.
            return element.FindResource(templateName) as DataTemplate;
        }
    }
}
