/*
 * Provides property change notification backed by a store of values keyed by property name.
 * Derived properties read through GetValue and write through SetValue, and SetValue raises
 * PropertyChanged only when the stored value differs. Notify and SetValue both go through the
 * virtual OnPropertyChanged, so an override sees their changes, while NotifyAllProperties raises
 * the event directly and skips it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Mitero.WPF.Helpers.Abstracts
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        public void Notify([CallerMemberName] string? propertyName = "")
        {
            OnPropertyChanged(propertyName);
        }

        public void NotifyAllProperties()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }

        /// <summary>
        /// Returns default(T) when the name was never set, so an unset bool reads false and an
        /// unset string reads null.
        /// </summary>
        protected T? GetValue<T>([CallerMemberName] string name = "")
        {
            return storedValues.TryGetValue(name, out var val) ? (T?)val : default;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "<Pending>")]
        protected bool SetValue<T>(T? value, [CallerMemberName] string propertyName = "", Action? onChanged = null)
        {
            object? currentValue = null;

            if (storedValues.TryGetValue(propertyName, out currentValue))
            {
                if (EqualityComparer<T>.Default.Equals((T?)currentValue, value))
                {
                    return false;
                }
            }
            else
            {
                storedValues.Add(propertyName, value!);
            }

            storedValues[propertyName] = value!;

            if (onChanged != null)
            {
                onChanged();
            }

            OnPropertyChanged(propertyName);

            return true;
        }

        private Dictionary<string, object> storedValues = new Dictionary<string, object>();
    }
}
