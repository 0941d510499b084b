// Stand-in for MvvmCross (not served by any registry): only the members PortalGenius calls.
// A small working IoC container behind Mvx.IoCProvider, the view-model base with SetProperty/RaisePropertyChanged, and commands.
using System.Collections.Concurrent;

namespace MvvmCross
{
    public interface IMvxIoCProvider
    {
        T Resolve<T>() where T : class;
        bool TryResolve<T>(out T resolved) where T : class;
        bool CanResolve<T>() where T : class;
        void RegisterSingleton<T>(T instance) where T : class;
    }

    public static class Mvx
    {
        public static IMvxIoCProvider IoCProvider { get; internal set; }
    }
}

namespace MvvmCross.IoC
{
    public class MvxIoCProvider : IMvxIoCProvider
    {
        private readonly ConcurrentDictionary<Type, object> _singletons = new();

        /// <summary>Creates the container behind Mvx.IoCProvider; the options argument is not used.</summary>
        public static IMvxIoCProvider Initialize(object options)
        {
            Mvx.IoCProvider = new MvxIoCProvider();
            return Mvx.IoCProvider;
        }

        public T Resolve<T>() where T : class
        {
            if (!TryResolve(out T resolved))
                throw new InvalidOperationException($"No registration for {typeof(T).FullName}");
            return resolved;
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            resolved = _singletons.TryGetValue(typeof(T), out var instance) ? (T)instance : null;
            return resolved != null;
        }

        public bool CanResolve<T>() where T : class => _singletons.ContainsKey(typeof(T));

        public void RegisterSingleton<T>(T instance) where T : class => _singletons[typeof(T)] = instance;
    }
}
