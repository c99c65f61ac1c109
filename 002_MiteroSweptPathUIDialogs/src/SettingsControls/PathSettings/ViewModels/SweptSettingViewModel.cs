/*
 * Backs the general settings dialog, which holds three folder paths and a list of template model
 * views built from the stored templates. Init copies the paths, loads the templates and selects
 * the stored one. The browse, duplicate and delete commands change only this in-memory state until
 * confirmation. On confirm, the paths are validated. Save then writes the paths back, replaces the
 * stored template list with Children in their order, records the selected id and persists through
 * the settings service.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.SettingsControls.PathSettings.ModelViews;
using Mitero.SweptPathUI.Dialogs.SettingsControls.PathSettings.Views;
using Mitero.UIContext.IModels;
using Mitero.WPF;
using Mitero.WPF.Helpers.Abstracts;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Helpers.DebuggingMethods;
using Mitero.WPF.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using static Mitero.Shared.Statics;
using IModel = Mitero.Shared.IModel;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.PathSettings.ViewModels
{
    internal class SweptSettingViewModel : ModelViewBase<ISweptGeneralSettings, SweptTemplateModelView>
    {
        public MiteroCommand BrowseCommand { get; set; }
        public MiteroCommand DeleteTemplateCommand { get; set; }
        public MiteroCommand DuplicateTemplateCommand { get; set; }
        public MiteroCommand EditTemplateCommand { get; set; }
        public ObservableCollection<MiteroCommand> Commands { get; set; } = [];

        /// <summary>
        /// Set once Init has finished loading templates.
        /// </summary>
        private bool IsInitialized;
        public string BlocksLibraryPath
        {
            get => GetValue<string>(); set => SetValue(value);
        }

        public SweptTemplateModelView SelectedTemplate
        {
            get => GetValue<SweptTemplateModelView>();
            set
            {
                // The delete command is hidden for built-in templates. It must already exist, so
                // FillContextCommands has to run before a template is selected.
                SetValue(value);
                if (value is not null)
                {
                    DeleteTemplateCommand.IsVisible = !value.ContextData.IsBuiltIn;
                }
            }
        }

        public string TemplateSettingsPath
        {
            get => GetValue<string>(); set => SetValue(value);
        }

        public string VehicleLibraryPath
        {
            get => GetValue<string>(); set => SetValue(value);
        }

        public override void Init(ISweptGeneralSettings dataModel)
        {
            // LoadTemplates runs after base.Init, because it reads ContextData.
            base.Init(dataModel);
            TemplateSettingsPath = dataModel.SettingsDirectory;
            VehicleLibraryPath = dataModel.VehicleLibDirectory;
            BlocksLibraryPath = dataModel.BlocksLibDirectory;
            LoadTemplates();
            IsInitialized = true;
        }

        /// <summary>
        /// Rebuilds Children from the stored templates and selects the one whose id equals
        /// SelectedTemplateId. If no id matches, SelectedTemplate keeps its previous value.
        /// </summary>
        public void LoadTemplates()
        {
            Children.Clear();
            foreach (ISweptTemplateSetttings item in ContextData.GetTemplates())
            {
                IModel model = item;
                bool isSelected = model.Id == ContextData.SelectedTemplateId;
                SweptTemplateModelView newSweptTemplateModelView = model.ToModelView<SweptTemplateModelView>(this);
                Children.Add(newSweptTemplateModelView);
                if (isSelected)
                {
                    SelectedTemplate = newSweptTemplateModelView;
                }
            }
        }

        public override void Save()
        {
            ContextData.SettingsDirectory = TemplateSettingsPath;
            ContextData.VehicleLibDirectory = VehicleLibraryPath;
            ContextData.BlocksLibDirectory = BlocksLibraryPath;
            // The stored list is emptied one template at a time and then refilled from Children,
            // so deletions, duplicates and their order in the dialog become the stored list. This
            // loop relies on GetTemplates returning a copy, as DummySweptPathSettings does.
            List<ISweptTemplateSetttings> contextTemplates = ContextData.GetTemplates();
            for (int i = 0; i < contextTemplates.Count; i++)
            {
                ISweptTemplateSetttings contextTemplate = contextTemplates[i];
                ContextData.RemoveTemplate(contextTemplate);
            }
            for (int i = 0; i < Children.Count; i++)
            {
                SweptTemplateModelView ctagTemplate = Children[i];
                ContextData.AddTemplate(ctagTemplate.ContextData);
            }
            // With no selected template the stored selected id is left as it was.
            if (SelectedTemplate is not null)
            {
                ContextData.SelectedTemplateId = SelectedTemplate.ContextData.Id;
            }
            // Persists only after every change has been written into ContextData.
            SweptPathUIGlobals.SweptSettingsService.Save();
        }

        public override bool Validate()
        {
            // An empty value in any of the three paths stops confirmation with a single warning.
            // Otherwise the base validation decides.
            if (string.IsNullOrEmpty(BlocksLibraryPath) ||
                string.IsNullOrEmpty(TemplateSettingsPath) ||
                string.IsNullOrEmpty(VehicleLibraryPath))
            {
                _ = MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle
                    , WARNING, $"{FOLDERMUSTNOTBEEMPTY}{Environment.NewLine}{Environment.NewLine}"
                    , WPF.Services.MessageType.Warning);
                return false;
            }
            return base.Validate();
        }

        protected override void ConfirmDialog(object x)
        {
            // Save runs, and the dialog closes, only when Validate passes.
            if (Validate())
            {
                Save();
                base.ConfirmDialog(x);
            }
        }

        /// <summary>
        /// The command parameter names the path being browsed, so a pick changes only that path,
        /// even when two paths hold the same text.
        /// </summary>
        public void Browse(object x)
        {
            try
            {
                // The folder dialog opens at the path named by x; any name other than the first
                // two opens at BlocksLibraryPath.
                FolderBrowserDialog FolderBrowserDialog = new()
                {
                    SelectedPath = x.ToString() == nameof(TemplateSettingsPath) ? TemplateSettingsPath
                        : x.ToString() == nameof(VehicleLibraryPath) ? VehicleLibraryPath : BlocksLibraryPath,
                    Description = SELECTAFOLDER
                };
                // The window handle is wrapped so the folder dialog is owned by this window.
                if (FolderBrowserDialog.ShowDialog(new WPF.Utilities.Win32WindowWrapper(WindowHandle)) == DialogResult.OK)
                {
                    // Only a parameter matching one of the three names changes a path, so an
                    // unrecognized name changes nothing even after OK.
                    if (x.ToString() == nameof(TemplateSettingsPath))
                    {
                        TemplateSettingsPath = FolderBrowserDialog.SelectedPath;
                    }
                    else if (x.ToString() == nameof(VehicleLibraryPath))
                    {
                        VehicleLibraryPath = FolderBrowserDialog.SelectedPath;
                    }
                    else if (x.ToString() == nameof(BlocksLibraryPath))
                    {
                        BlocksLibraryPath = FolderBrowserDialog.SelectedPath;
                    }
                }
            }
            catch (Exception) { }
        }

        public void DeleteTemplate(object x)
        {
            try
            {
                // Built-in templates are never removed, even if the command runs while hidden.
                if (SelectedTemplate.ContextData.IsBuiltIn)
                {
                    return;
                }
                SweptTemplateModelView toBeRemoved = SelectedTemplate;
                // Selection moves to the first child before the old selection is removed from
                // Children.
                SelectedTemplate = Children.First();
                Children.Remove(toBeRemoved);
            }
            catch (Exception) { }
        }

        public void DuplicateTemplate(object x)
        {
            try
            {
                // The selected template is cloned through IamCloned, so the original is untouched
                // if the dialog is cancelled. The clone is edited in CreateTemplateDialog.
                ISweptTemplateSetttings clonedVersion = (SelectedTemplate.ContextData as IamCloned).Clone<ISweptTemplateSetttings>();
                CreateTemplateDialog settingsDialog = new();
                SweptTemplateModelView mView = clonedVersion.ToModelView<SweptTemplateModelView>(this);
                settingsDialog.DataContext = mView;

                // A null dialog result counts as cancel, so only a true result adds the clone.
                if (MiteroStyleGlobals.Msgservice.ShowWindow(mView, settingsDialog) ?? false)
                {
                    AddNewTemplate(clonedVersion);
                }
            }
            catch (Exception) { }
        }

        public void EditTemplate(object x)
        {
            try
            {
                // The template settings dialog receives the selected template's settings object
                // itself, and its result is ignored.
                Dialogs.SettingsControls.TemplateSettingsControls.TemplateSettingsDialog toBeEdited = new(SelectedTemplate.ContextData.ToModelView<Dialogs.SettingsControls.TemplateSettingsControls.TemplateSettingsModelView>(this));
                _ = MiteroStyleGlobals.Msgservice.ShowWindow(WindowHandle, toBeEdited);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Turns the clone into a user template. It is marked as not built in, so it can be
        /// deleted, and it takes the title held by a new model view. That view is then initialised
        /// again from the updated clone before it is added and selected.
        /// </summary>
        internal void AddNewTemplate(ISweptTemplateSetttings clonedVersion)
        {
            SweptTemplateModelView newModelView = clonedVersion.ToModelView<SweptTemplateModelView>(this);
            clonedVersion.IsBuiltIn = false;
            clonedVersion.Title = newModelView.Title;
            newModelView.Init(clonedVersion);
            Children.Add(newModelView);
            SelectedTemplate = newModelView;
        }

        protected override void CloseDialog(object x)
        {
            base.CloseDialog(x);
        }

        /// <summary>
        /// Commands lists edit, duplicate and delete in that order. BrowseCommand is kept apart and
        /// uses the standard button type. Every command can always execute.
        /// </summary>
        protected override void FillContextCommands()
        {
            CloseDialogCommand.Title = CANCEL;
            DeleteTemplateCommand = new MiteroCommand(DeleteTemplate, DELETETEMPLATE, WPF.Assets.Fonts.Glyphs.TemplateDelete
                , o => true);
            DuplicateTemplateCommand = new MiteroCommand(DuplicateTemplate, DUPLICATE, WPF.Assets.Fonts.Glyphs.Duplicate
                , o => true);
            EditTemplateCommand = new MiteroCommand(EditTemplate, EDITTEMPLATE, WPF.Assets.Fonts.Glyphs.TemplateEdit
                , o => true);
            Commands.Add(EditTemplateCommand);
            Commands.Add(DuplicateTemplateCommand);
            Commands.Add(DeleteTemplateCommand);
            BrowseCommand = new MiteroCommand(Browse, BROWSEFOLDER, WPF.Assets.Fonts.Glyphs.Add
                , o => true, WPF.Helpers.ButtonType.Standard);
        }
    }
}
