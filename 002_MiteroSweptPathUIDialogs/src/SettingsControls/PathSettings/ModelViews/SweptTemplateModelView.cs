/*
 * Edits a template's title in the create-template dialog and commits the title only when the name
 * passes validation. Confirming runs Validate, then Save copies the title into the wrapped
 * settings, and then the base closes the dialog.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.SettingsControls.PathSettings.ViewModels;
using Mitero.UIContext.IModels;
using Mitero.WPF;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Helpers.DebuggingMethods;
using System;
using System.IO;
using System.Linq;
using static Mitero.Shared.Statics;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.PathSettings.ModelViews
{
    internal class SweptTemplateModelView : ModelViewBase<ISweptTemplateSetttings>
    {
        public override void Init(ISweptTemplateSetttings dataModel)
        {
            base.Init(dataModel);
            Title = dataModel.Title;
            // The cancel caption is set after base.Init, and the editable title starts as the
            // template's own title.
            CloseDialogCommand.Title = CANCEL;
        }

        public override void Save()
        {
            ContextData.Title = Title;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, each showing one message. The order
        /// is: empty title, a character not allowed in file names, then a name equal to any sibling
        /// in the parent view model, ignoring case. For example, "Truck" is rejected when "TRUCK"
        /// exists.
        /// </summary>
        public override bool Validate()
        {
            if (string.IsNullOrEmpty(Title))
            {
                _ = MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle
                    , INFORMATION, TEMPLATENAMEMUSTNOTBEEMPTY
                    , WPF.Services.MessageType.Info);
                return false;
            }

            if (Title.Any(o => Path.GetInvalidFileNameChars().Contains(o)))
            {
                _ = MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle
                    , INFORMATION, INVALIDFILENAMECHARACTERS
                    , WPF.Services.MessageType.Info);
                return false;
            }

            if ((GetParentViewModel<SweptSettingViewModel>().Children)
                .Any(o => o.Title.Equals(Title, StringComparison.OrdinalIgnoreCase)))
            {
                _ = MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle
                    , INFORMATION, TEMPLATENAMEALREADYINUSE
                    , WPF.Services.MessageType.Info);
                return false;
            }
            return true;
        }

        protected override void CloseDialog(object x)
        {
            base.CloseDialog(x);
        }

        protected override void ConfirmDialog(object x)
        {
            if (Validate())
            {
                Save();
                base.ConfirmDialog(x);
            }
        }
    }
}
