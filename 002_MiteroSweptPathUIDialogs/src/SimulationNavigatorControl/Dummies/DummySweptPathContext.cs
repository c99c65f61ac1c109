/*
 * Dummy ISweptPath whose actions mostly just log through DebuggingMethods.QC. ContinueSimulation
 * flips the clash-detection flag and reports the new value through ClashDetectionCalculated.
 * UpdatePathTitle writes the inherited Title, and GetCombinationSettings hands back the shared
 * library service. DummySimulationContext creates these with a random kind and sets GroupId before
 * adding them to the library service.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.UIContext.Events;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.WPF.Helpers;
using Mitero.WPF.Services;
using DebuggingMethods = Mitero.WPF.Helpers.DebuggingMethods;

namespace Mitero.SweptPathUI.Dialogs.SimulationNavigatorControl.Dummies
{
    internal class DummySweptPathContext : DummyContextBase, ISweptPath
    {
        /// <summary>
        /// SweptType has no setter, so the value given here is fixed for the object's lifetime.
        /// </summary>
        public DummySweptPathContext(string sweptType)
        {
            SweptType = sweptType;
        }

        #region ISweptPath Implementation
        public event EventHandler<BoolValueChangedArgs>? ClashDetectionCalculated;
        /// <summary>
        /// DummySimulationContext sets this to the owning group's Id before calling AddSweptPath.
        /// </summary>
        public ulong GroupId { get; set; }

        public bool IsClashDetectionCalculated { get; set; }
        public bool IsClashDetectionVisible { get; set; }
        public bool IsVisible { get; set; }

        public string SweptType { get; }


        public void ContinueSimulation()
        {
            DebuggingMethods.QC.Log("ContinueSimulation method called.", "Info");

            // Each call flips the flag. Starting from false, the first call sets it to true and
            // the event carries true; the second call carries false.
            IsClashDetectionCalculated = !IsClashDetectionCalculated;
            // Invoked with a null check, so ContinueSimulation raises nothing when no
            // ClashDetectionCalculated handler is attached.
            ClashDetectionCalculated?.Invoke(this, new BoolValueChangedArgs( IsClashDetectionCalculated)); //ONLY doing this because it s a dummy context
        }

        /// <summary>
        /// Returns the shared static service, which is null if it was never assigned.
        /// </summary>
        public ILibraryService? GetCombinationSettings()
        {
            return SweptPathUIGlobals.LibService;
        }

        public void CreateGraph()
        {
            DebuggingMethods.QC.Log("Create Graph method called.", "Info");
        }


        public void CreateVehicleReport()
        {
            DebuggingMethods.QC.Log("Create Vehicle Report method called.", "Info");
        }
        public void Delete()
        {
            DebuggingMethods.QC.Log("Delete method called.", "Info");
        }
        public void Select()
        {
            DebuggingMethods.QC.Log("Select method called.", "Info");
        }

        /// <summary>
        /// Does nothing at all, not even logging, and IsClashDetectionVisible is left unchanged.
        /// </summary>
        public void SetClashDetectionVisibility(bool visibleValue)
        { }

        /// <summary>
        /// Only logs; IsVisible is not updated.
        /// </summary>
        public void SetVisibility(bool visibleValue)
        {
            DebuggingMethods.QC.Log($"SetVisibility method called with value: {visibleValue}", "Info");
        }

        public void UpdatePathTitle(string name)
        {
            // Writes the Title inherited from DummyContextBase with no validation, so an empty
            // name is stored as is.
            Title = name;
        }

        public void ZoomToGraph()
        {
            DebuggingMethods.QC.Log($"Zoom to Graph clicked", "Info");
        }

        public void ZoomToSimulation()
        {
            DebuggingMethods.QC.Log($"Zoom to Simulation clicked", "Info");
        }


        #endregion
    }
}
