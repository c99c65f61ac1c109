/*
 * Base for the UI model objects: each new instance gets a random Id, an empty Title and the global
 * library service. Derived dialogs override the close and confirm commands, which return false by
 * default.
 */
using VelvoTix;
using LanbeTo;
using Mitero.Shared;
using System;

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

        public Mitero.UIContext.IServices.ILibraryService LibService { get; set; }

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
