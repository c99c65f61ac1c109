/*
 * Adds an ObservableCollection of children to the view model that carries context data. ColView is
 * the collection's default view, taken once in the constructor, so sorting or filtering it shapes
 * what bindings to that view show. AddItems adds on the calling thread and checks the token before
 * each item, so items added before cancellation stay. AddItemsAsync copies the input on the
 * calling thread, then adds every item through the stored Dispatcher at Background priority.
 */
using System.Windows.Data;
using System.Windows.Threading;
using Mitero.WPF.Helpers.Abstracts.Interfaces;

namespace Mitero.WPF.Helpers.Commons;

public abstract class ModelViewBase<T, X> : ModelViewBase<T>, IModelView<T, X>, IModelView
{
    public ModelViewBase()
    {
        ColView = CollectionViewSource.GetDefaultView(this.Children);
    }

    public ObservableCollection<X> Children { get; set; } = new();


    public ICollectionView ColView { get; set; }



    public void AddItems(IEnumerable<X> models, CancellationTokenSource token)
    {
        foreach (var model in models.ToList())
        {
            if (token.IsCancellationRequested)
            {
                return;
            }

            Children.Add(model);
        }
    }

    public async Task AddItemsAsync(IEnumerable<X> models, CancellationTokenSource token)
    {
        var isolatedModels = models.ToList();

        await Dispatcher.BeginInvoke(DispatcherPriority.Background, () =>
        {
            foreach (X t in isolatedModels)
            {
                Children.Add(t);
            }
        });
    }
}
