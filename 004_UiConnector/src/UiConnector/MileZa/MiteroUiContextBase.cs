/*
 * Shared base for the UI models. Each instance gets a random Id, an empty Title and the global
 * library service when constructed. The dialog commands report false unless a subclass overrides
 * them.
 */
using System;
using Mitero.Shared;
using Mitero.UIContext.IServices;
using VelvoTix;
using ILibraryService = Mitero.UIContext.IServices.ILibraryService;
using Mitero.SweptPathUI;

namespace UiConnector.MileZa
{
    internal abstract partial class MiteroUiContextBase : IModel
    {
        protected MiteroUiContextBase()
        {
            Id = VelvoTix.MiteroUtils.GenerateRandomId();
            Title = string.Empty;
            LibService = SweptPathUIGlobals.LibService;
        }
        public ILibraryService LibService { get; set; }
        /// <summary>
        /// Returns the runtime type, so a subclass instance reports the subclass.
        /// </summary>
        public Type DataType => GetType();
        public ulong Id { get; set; }
        public virtual string Title { get; set; }
        public virtual bool CloseDialogCommand()
        {
            return false;
        }

        public virtual bool ConfirmDialogCommand()
        {
            return false;
        }
    }
}
