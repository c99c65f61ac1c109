namespace Mitero.WPF.Helpers.Abstracts.Interfaces;

/// <summary>
/// Interface memiliki Id dan Title untuk ViewModel
/// </summary>
public interface IContext
{
    /// <summary>
    /// Same ulong type as IModelView.Id, but IModelView does not inherit IContext, so the two are
    /// not interchangeable.
    /// </summary>
    ulong Id { get; set; }
    string Title { get; set; }
}
