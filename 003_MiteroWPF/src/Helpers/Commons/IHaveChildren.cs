using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Threading;
using Mitero.WPF.Helpers.Abstracts.Interfaces;

namespace Mitero.WPF.Helpers.Commons;

/// <summary>
/// Untuk ViewModel dan Model yang memiliki Child
/// </summary>
/// <typeparam name="T"></typeparam>
public interface IHaveChildren<T> : IModelView
{
    /// <summary>
    /// Settable, so a replaced collection must also be re-bound through ColView and any UI
    /// bindings.
    /// </summary>
    ObservableCollection<T> Children { get; set; }
    /// <summary>
    /// View over the children used for sorting, filtering or grouping.
    /// </summary>
    ICollectionView ColView { get; set; }
    /// <summary>
    /// ObservableCollection bound to WPF must be changed on its owning dispatcher thread.
    /// </summary>
    Dispatcher Dispatcher { get; set; }
}
