/*
 * Keeps the library service's list of swept paths in step with drawing entities and tells the
 * navigator UI about each change through events. AddNewSweptPath(Entity) turns an entity into a
 * MiteroUiSweptPath keyed by its ObjectId.OldIdPtr. The overload taking an ISweptPath stores that
 * item in LibService and raises AddSweptPathChanged. The delete methods remove records under that
 * same key and raise ReadDeletedChanged for each one removed. CloseDialogCommand clears the static
 * navigator references, and Refresh raises RefreshChanged.
 */
using Bricscad.ApplicationServices;
using Bricscad.Internal;

using Mitero.UIContext.Events;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IModels;

using VelvoTix;

using System;
using System.Collections.Generic;
using System.Linq;

using Teigha.DatabaseServices;
using Mitero.UIContext.IControllers;

using UiConnector.NorbeLio;


namespace UiConnector.MileZa
{
    internal class MiteroUiNavigatorContext : MiteroUiContextBase, ISimulationNavigatorContext
    {
        /// <summary>
        /// Returns the group list exactly as the library service gives it.
        /// </summary>
        public List<ISweptPathGroup> GetSweptPaths()
        {
            var sweptPathGroups = LibService.GetSweptGroups();

            return sweptPathGroups;
        
        }

        /// <summary>
        /// The context raises AddSweptPathChanged, ReadDeletedChanged and RefreshChanged;
        /// ReadHideChanged and ReadSelectedChanged are only declared here.
        /// </summary>
        public event EventHandler<BoolValueChangedArgs> ReadHideChanged;
        public event EventHandler<BoolValueChangedArgs> ReadDeletedChanged;
        public event EventHandler<BoolValueChangedArgs> ReadSelectedChanged;
        public event EventHandler<AddValueChangedArgs> AddSweptPathChanged;
        public event EventHandler RefreshChanged;

        public void RunAnimationControl(ISweptPath sweptPath)
        {
            // The cast requires LibService to be a MiteroUiLibraryService; a path id not found there
            // yields null and the next call throws.
            var miteroUiSweptPath = ((MiteroUiLibraryService)LibService).GetSweptPath(sweptPath.Id) as MiteroUiSweptPath;
            var animationWpfDialogController = new AnimationWpfDialogController();
            animationWpfDialogController.doit(miteroUiSweptPath.SweptPathId);
        }

        public void AddNewSweptPath(Entity spEntity)
        {
            if (spEntity == null || spEntity.IsErased)
                return;

            // Stays false when the entity has no generators, so such an entity lands in the
            // horizontal group; otherwise only generator 0 decides.
            var vertical = false;
            if (((ZenvaNexEntityMgd)spEntity).generatorsCount() != 0)
            {
                var generatorInformation = ((ZenvaNexEntityMgd)spEntity).generatorInfo(0);
                vertical = generatorInformation.IsVertical;
            }

            // The vertical flag picks both the kind and the GroupId (2 for vertical, 1 for
            // horizontal). Id is the same OldIdPtr key that DeleteSweptPath looks up.
            // IsClashDetectionVisible is the inverse of clashesEnabled(), the same inversion
            // SetClashDetectionVisibility stores.
            var zenvaNex = new MiteroUiSweptPath(vertical ? Mitero.UIContext.Enums.SweptPathKind.Vertical : Mitero.UIContext.Enums.SweptPathKind.Horizontal) 
            {       
                    Title = ((ZenvaNexEntityMgd)spEntity).name(),
                    Id = (ulong)((ZenvaNexEntityMgd)spEntity).ObjectId.OldIdPtr,
                    GroupId = vertical ? (ulong)MiteroUiSweptPathGroup.ESweptPathGroups.eVerticalGroup : (ulong)MiteroUiSweptPathGroup.ESweptPathGroups.eHorizornalGroup,
                    SweptPathId = ((ZenvaNexEntityMgd)spEntity).ObjectId,
                    IsVisible = spEntity.Visible,
                    IsClashDetectionVisible = !((ZenvaNexEntityMgd)spEntity).clashesEnabled(),
                    IsClashDetectionCalculated = ((ZenvaNexEntityMgd)spEntity).hasEnabledOperation(),

            };

            // If name is empty then use the handle as the name.
            if (zenvaNex.Title.Count() == 0) zenvaNex.Title = ((ZenvaNexEntityMgd)spEntity).ObjectId.Handle.ToString();

            // Passes on to the ISweptPath overload, which stores the item and raises the event.
            AddNewSweptPath(zenvaNex);
        }

        public void AddNewSweptPath(ISweptPath spEntity)
        {
            LibService.AddSweptPath(spEntity);
            // Invoke is called without a null check, so a handler must be attached to
            // AddSweptPathChanged before any path is added.
            AddSweptPathChanged.Invoke(this, new AddValueChangedArgs(spEntity));
        }

        public void DeleteSweptPath(Entity spEntity)
        {

            // Uses the same OldIdPtr key as AddNewSweptPath; a null result means the entity was
            // never registered, and then nothing is deleted and no event is raised.
            var ea = ((MiteroUiLibraryService)LibService).GetSweptPath((ulong)spEntity.ObjectId.OldIdPtr);
       
            if (ea != null)
            {
                LibService.DeleteSweptPath((ulong)spEntity.ObjectId.OldIdPtr);
                // The event carries the entity's IsErased flag together with the record removed
                // from the library.
                ReadDeletedChanged.Invoke(this, new BoolValueChangedArgs(spEntity.IsErased, ea));
            }

        }

        /// <summary>
        /// Clears only the horizontal (1) and vertical (2) groups, in that order; paths in group 3
        /// are left in place. Each removed path raises its own ReadDeletedChanged with true.
        /// </summary>
        public void DeleteAllSweptPaths()
        {
            var hGroups = LibService.GetSweptPaths((ulong)MiteroUiSweptPathGroup.ESweptPathGroups.eHorizornalGroup);

            foreach (var gr in hGroups)
            {
                LibService.DeleteSweptPath((ulong)gr.Id);
                ReadDeletedChanged.Invoke(this, new BoolValueChangedArgs(true, gr));
            }

            var vGroups = LibService.GetSweptPaths((ulong)MiteroUiSweptPathGroup.ESweptPathGroups.eVerticalGroup);

            foreach (var gr in vGroups)
            {
                LibService.DeleteSweptPath((ulong)gr.Id);
                ReadDeletedChanged.Invoke(this, new BoolValueChangedArgs(true, gr));
            }

        }
        /// <summary>
        /// Clears the shared static references so the next navigator session creates a new context
        /// and dialog; it always reports success.
        /// </summary>
        public override Boolean CloseDialogCommand()
        {
            MiteroStaticWindowsAndVaribles.NavigatorContext = null;
            MiteroStaticWindowsAndVaribles.NavigatorDialog = null;

            return true;
        }
        internal void Refresh()
        {
            // Sends a null sender and null args, so handlers must not read either one.
            RefreshChanged?.Invoke(null, null);
        }
    }
}
