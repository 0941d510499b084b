// Stand-in for MvvmCross view models (not served by any registry): only the members PortalGenius calls.
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace MvvmCross.ViewModels
{
    /// <summary>
    /// PropertyChanged is raised on the calling thread, whereas MvvmCross by default marshals it to
    /// the UI thread.
    /// </summary>
    public abstract class MvxViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        public void RaisePropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public void RaisePropertyChanged<T>(Expression<Func<T>> property) =>
            RaisePropertyChanged(((MemberExpression)property.Body).Member.Name);
    }

    public abstract class MvxViewModel<TParameter> : MvxViewModel
    {
        public abstract void Prepare(TParameter parameter);
    }
}
