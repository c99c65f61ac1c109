/*
 * Chooses how an axle list is shown: a RearAxlesViewModel item gets the EffectiveData template,
 * and every other item, null included, gets DefaultTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Axles.ViewModels;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Axles;


internal class AxleTypeSelector : DataTemplateSelector
{
    public DataTemplate DefaultTemplate { get; set; }

    public DataTemplate EffectiveData { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (item is RearAxlesViewModel)
        {
            return EffectiveData;
        }

        return DefaultTemplate;
    }
}
