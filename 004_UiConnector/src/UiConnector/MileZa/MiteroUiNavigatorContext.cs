/*
 * Backs the swept-path navigator by copying drawing swept-path entities into library-service
 * records and raising events so the view can add, remove or refresh rows. AddNewSweptPath(Entity)
 * reads the entity's name, generator orientation, visibility and clash flags into a
 * MiteroUiSweptPath, and the ISweptPath overload then stores that record and announces it.
 * Records are keyed by the entity's OldIdPtr cast to ulong, on both add and delete, so both sides
 * must derive the key the same way. CloseDialogCommand clears the static navigator references.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using Mitero.UIContext.Enums;
using Mitero.UIContext.Events;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IModels;
using VelvoTix;
using System;
using System.Collections.Generic;
using System.Linq;
using UiConnector.NorbeLio;

namespace UiConnector.MileZa
{
    internal class MiteroUiNavigatorContext : MiteroUiContextBase, ISimulationNavigatorContext
    {
        public event EventHandler<BoolValueChangedArgs> ReadHideChanged;

        public event EventHandler<BoolValueChangedArgs> ReadDeletedChanged;

        public event EventHandler<BoolValueChangedArgs> ReadSelectedChanged;

        public event EventHandler<AddValueChangedArgs> AddSweptPathChanged;

        public event EventHandler RefreshChanged;

        /// <summary>
        /// Returns the groups, not the paths; each group lists its own paths through its own
        /// GetSweptPaths.
        /// </summary>
        public List<ISweptPathGroup> GetSweptPaths()
        {
            return LibService.GetSweptGroups();
        } 

        public MiteroUiNavigatorContext() : base()
        {
        }

        /// <summary>
        /// The casts expect LibService to be a MiteroUiLibraryService and the stored record to be
        /// a MiteroUiSweptPath; only the record's drawing ObjectId reaches the animation dialog.
        /// </summary>
        public void RunAnimationControl(ISweptPath sweptPath)
        {
            var localSP = (LibService as MiteroUiLibraryService).GetSweptPath(sweptPath.Id) as MiteroUiSweptPath;
            AnimationWpfDialogController animationControl = new AnimationWpfDialogController();
            animationControl.doit(localSP.SweptPathId);
        }

        public void AddNewSweptPath(Entity spEntity)
        {
            // A null or erased entity adds nothing and raises no event.
            if (spEntity == null || spEntity.IsErased)
            {
                return;
            }

            // Holds the first generator's IsVertical value; when true, the path gets the Vertical
            // kind and the vertical group. With no generators it stays false, so the path is filed
            // as Horizontal.
            bool isSpHorisontal = false;
            if ((spEntity as VelvoTix.ZenvaNexEntityMgd).generatorsCount() > 0)
            {
                isSpHorisontal = (spEntity as VelvoTix.ZenvaNexEntityMgd).generatorInfo(0).IsVertical;
            }

            // IsClashDetectionVisible holds the inverse of clashesEnabled(), which is the same
            // inversion that SetClashDetectionVisibility keeps.
            MiteroUiSweptPath newSweptPath =                 
                new MiteroUiSweptPath(isSpHorisontal ?  SweptPathKind.Vertical : SweptPathKind.Horizontal)
                {
                Title = (spEntity as VelvoTix.ZenvaNexEntityMgd).name(),
                Id = (ulong)(spEntity as VelvoTix.ZenvaNexEntityMgd).ObjectId.OldIdPtr,
                GroupId = isSpHorisontal? (ulong)MiteroUiSweptPathGroup.ESweptPathGroups.eVerticalGroup : (ulong)MiteroUiSweptPathGroup.ESweptPathGroups.eHorizornalGroup,
                SweptPathId = (spEntity as VelvoTix.ZenvaNexEntityMgd).ObjectId,
                IsVisible = spEntity.Visible,
                IsClashDetectionVisible = !(spEntity as VelvoTix.ZenvaNexEntityMgd).clashesEnabled(),
                IsClashDetectionCalculated = (spEntity as VelvoTix.ZenvaNexEntityMgd).hasEnabledOperation()
            };
          
            // An unnamed entity falls back to its handle's text, so the row shows the handle
            // instead of an empty title.
            if (newSweptPath.Title.Count() == 0) 
            {
                newSweptPath.Title = (spEntity as VelvoTix.ZenvaNexEntityMgd).ObjectId.Handle.ToString();
            }

            AddNewSweptPath(newSweptPath);

        }

        /// <summary>
        /// The record is stored before the event is raised, so AddSweptPathChanged handlers can
        /// already find it in LibService.
        /// </summary>
        public void AddNewSweptPath(ISweptPath spEntity)
        {
            LibService.AddSweptPath(spEntity);
            AddSweptPathChanged.Invoke(this,new AddValueChangedArgs(spEntity));
        }

        /// <summary>
        /// ReadDeletedChanged is raised only when a record with this entity's key exists, and it
        /// carries the entity's current IsErased value.
        /// </summary>
        public void DeleteSweptPath(Entity spEntity)
        {
            var sp = (LibService as MiteroUiLibraryService).GetSweptPath((ulong)spEntity.ObjectId.OldIdPtr);
            if (sp != null)
            {
                LibService.DeleteSweptPath((ulong)spEntity.ObjectId.OldIdPtr);
                ReadDeletedChanged.Invoke(this, new BoolValueChangedArgs(spEntity.IsErased, sp));
            }
        }

        /// <summary>
        /// Clears the horizontal group and then the vertical group, raising ReadDeletedChanged with
        /// the erased flag set to true for each record removed.
        /// </summary>
        public void DeleteAllSweptPaths()
        {
            var sphGroup = LibService.GetSweptPaths((int)MiteroUiSweptPathGroup.ESweptPathGroups.eHorizornalGroup);
            foreach (var sweptPath in sphGroup)
            {
                LibService.DeleteSweptPath(sweptPath.Id);
                ReadDeletedChanged.Invoke(this, new BoolValueChangedArgs(true, sweptPath));
            }

            var spvGroup = LibService.GetSweptPaths((int)MiteroUiSweptPathGroup.ESweptPathGroups.eVerticalGroup);
            foreach (var sweptPath in spvGroup)
            {
                LibService.DeleteSweptPath(sweptPath.Id);
                ReadDeletedChanged.Invoke(this, new BoolValueChangedArgs(true, sweptPath));
            }
        }

        /// <summary>
        /// Drops both static references to the navigator context and dialog, and always returns
        /// true.
        /// </summary>
        public override bool CloseDialogCommand()
        {
            MiteroStaticWindowsAndVaribles.NavigatorContext = null;
            MiteroStaticWindowsAndVaribles.NavigatorDialog = null;
            return true;
        }

        /// <summary>
        /// Sender and args are both null, so handlers must not rely on either.
        /// </summary>
        internal void Refresh()
        {
            RefreshChanged?.Invoke(null, null);
        }
    }
}
