/*
 * Binds a view model to one data object of type T. Init stores the object in ContextData and then
 * calls FillContextCommands, whose base version only empties ContextCommands, so overrides refill
 * it after ContextData is set.
 */
using Mitero.WPF.Helpers.Abstracts.Interfaces;

namespace Mitero.WPF.Helpers.Commons;

public abstract class ModelViewBase<T> : ModelViewBase, IModelView<T>
{
    protected ModelViewBase()
    {
    }

    public List<string> FilterKeys { get; set; } = new();

    public virtual T ContextData { get; set; }

    public virtual Type DataType => typeof(T);

    public virtual void FillFilter() => FilterKeys.Clear();

    public virtual void Init(T dataModel)
    {
        ContextData = dataModel;
        FillContextCommands();
    }

    protected virtual void FillContextCommands() => ContextCommands.Clear();
}
