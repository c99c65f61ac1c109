using System;
using Mitero.WPF.Helpers.Commons;

namespace Mitero.WPF.Helpers.Abstracts.Interfaces;

/// <summary>
/// Interface Model View
/// </summary> 
public interface IModelView : IDisposable
{
    /// <summary>
    /// Jangan Diubah
    /// </summary>
    MiteroCommand CloseDialogCommand { get; set; }

    /// <summary>
    /// Jangan Diubah
    /// </summary>
    MiteroCommand ConfirmDialogCommand { get; set; }

    /// <summary>
    /// Hint header Window
    /// </summary>
    string Hint { get; set; }

    /// <summary>
    /// Id unik dari ViewModel
    /// </summary>
    ulong Id { get; set; }

    /// <summary>
    /// Bernilai True, bila sedang perosesan
    /// </summary>
    bool IsBusy { get; set; }

    /// <summary>
    /// Bernilai True, bila Window Dialog Terbuka
    /// </summary>
    bool IsVisible { get; set; }

    /// <summary>
    /// Untuk Child ViewModel
    /// Diisi dengan ViewModel Induk
    /// </summary>
    IModelView? ParentModelView { get; set; }

    /// <summary>
    /// Jangan Diubah
    /// </summary>
    bool ReleaseResources { get; set; }

    /// <summary>
    /// Untuk judul Window
    /// </summary>
    string Title { get; set; }

    /// <summary>
    /// Window handle dari WPF Windows
    /// </summary>
    nint WindowHandle { get; set; }

    /// <summary>
    /// Untuk Process Cancellation
    /// </summary>
    void CancelToken();

    /// <summary>
    /// Dipanggil oleh Validation menu
    /// </summary>
    void Clean();

    /// <summary>
    /// mendapatkan ViewModel Induk
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    T GetParentViewModel<T>() where T : IModelView;

    /// <summary>
    /// Dipanggil oleh Dialog Service bila user tekan tombol OK/Confirm dan di efektifkan dengan ConfirmDialogCommand
    /// </summary>
    void Save();

    /// <summary>
    /// Mengisi Parent ViewModel
    /// </summary>
    /// <param name="parentView"></param>
    void SetParentViewModel(IModelView parentView);

    /// <summary>
    /// Dipanggil oleh Dialog Service bila user tekan tombol OK/Confirm dan di efektifkan dengan ConfirmDialogCommand
    /// </summary>
    /// <returns></returns>
    bool Validate();
}

/// <summary>
/// Interface Model View
/// </summary> 
public interface IModelView<T> : IModelView
{
    /// <summary>
    /// Primary Sumber Data
    /// </summary>
    T ContextData { get; set; }

    /// <summary>
    /// Takes a data model of type T, the same type as ContextData. This interface does not say
    /// whether Init stores it in ContextData, so implementations decide that.
    /// </summary>
    void Init(T dataModel);
}

/// <summary>
/// Interface Model View with a list of child items
/// </summary>
public interface IModelView<T, X> : IModelView<T>
{
    /// <summary>
    /// The child items shown by the view.
    /// </summary>
    ObservableCollection<X> Children { get; set; }

    /// <summary>
    /// The default collection view of Children, for sorting and filtering.
    /// </summary>
    ICollectionView ColView { get; set; }

    void AddItems(IEnumerable<X> models, CancellationTokenSource token);

    Task AddItemsAsync(IEnumerable<X> models, CancellationTokenSource token);
}
