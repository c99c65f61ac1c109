/*
 * The IamCloned half of the UI models' base: Clone gives a shallow copy of the model under a new
 * random Id, and Remove, which the models that are stored in the library service override to
 * remove themselves from it, does nothing here.
 */
using Mitero.UIContext.IModels;

namespace UiConnector.MileZa
{
    internal abstract partial class MiteroUiContextBase
    {
        public virtual T Clone<T>() where T : IamCloned
        {
            var copy = (MiteroUiContextBase)MemberwiseClone();
            copy.Id = VelvoTix.MiteroUtils.GenerateRandomId();
            return (T)(object)copy;
        }

        public virtual void Remove()
        {
        }
    }
}
