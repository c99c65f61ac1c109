using System.Reflection;
using System.Runtime.ExceptionServices;
using Mitero.Shared;
using Mitero.WPF.Helpers.Abstracts.Interfaces;

namespace Mitero.SweptPathUI
{
    public static class ModelViewHelper
    {
        /// <summary>
        /// Creates the model view T for a model. The parent is known before Init, which some model
        /// views read there; SetParentViewModel runs after Init, since some overrides read the
        /// data Init has set.
        /// </summary>
        public static T ToModelView<T>(this IModel source, IModelView parent = null) where T : IModelView
        {
            var modelView = (T)Activator.CreateInstance(typeof(T), true);
            modelView.ParentModelView = parent;

            var init = typeof(T).GetInterfaces()
                .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IModelView<>)
                            && i.GetGenericArguments()[0].IsInstanceOfType(source))
                .GetMethod(nameof(IModelView<IModel>.Init));
            try
            {
                init.Invoke(modelView, new object[] { source });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }

            if (parent != null)
            {
                modelView.SetParentViewModel(parent);
            }
            return modelView;
        }
    }
}
