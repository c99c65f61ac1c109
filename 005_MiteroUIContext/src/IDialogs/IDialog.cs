namespace Mitero.UIContext.IDialogs
{
    /// <summary>
    /// Dialog commands.
    /// </summary>
    public interface IDialog
    {
        /// <summary>
        /// Close the dialog.
        /// </summary>
        bool CloseDialogCommand();

        /// <summary>
        /// Confirm the dialog.
        /// </summary>
        bool ConfirmDialogCommand();
    }
}
