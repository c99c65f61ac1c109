using Mitero.Shared;
using Mitero.UIContext.Events;
using Mitero.UIContext.IServices;
using System;
using static Mitero.Shared.Statics;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Swept path model.
    /// </summary>
    public interface ISweptPath:
        IModel
    {
        /// <summary>
        /// Id of the swept path group.
        /// </summary>
        ulong GroupId { get; set; }

        /// <summary>
        /// Visibility of the path; SetVisibility below changes it.
        /// </summary>
        bool IsVisible { get; set; }

        /// <summary>
        /// Read-only; holds a SweptPathKind value.
        /// </summary>
        string SweptType { get; }

        /// <summary>
        ///  显示一个拖曳冲突图标.
        /// </summary>
        bool IsClashDetectionVisible { get; set; }

        /// <summary>
        /// Check conflicts and put new conflict's result to main model(UI thread).
        /// </summary>
        bool IsClashDetectionCalculated { get; set; }

        /// <summary>
        /// Raised once a clash check result is available.
        /// </summary>
        event EventHandler<BoolValueChangedArgs> ClashDetectionCalculated;

        /// <summary>
        /// Just continue simulation predictes path.
        /// </summary>
        void ContinueSimulation();

        void CreateGraph();

        void CreateVehicleReport();

        ILibraryService GetCombinationSettings();

        void Delete();

        void Select();

        void SetVisibility(bool visibleValue);

        void SetClashDetectionVisibility(bool visibleValue);

        void UpdatePathTitle(string name);

        void ZoomToGraph();

        void ZoomToSimulation();
    }
}
