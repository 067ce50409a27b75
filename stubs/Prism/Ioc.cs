/*
 * Stand-in for Prism's container abstraction (Prism.Ioc) and its DryIoc-backed application
 * (Prism.DryIoc): a container that builds a type through its public constructor with the most
 * parameters, resolving each parameter in turn, and keeps one instance of each singleton.
 * Registered interfaces map to their implementations; concrete types need no registration and are
 * made anew on each Resolve unless registered as singletons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using Prism.Events;

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        object Resolve(Type type);
    }

    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance(Type type, object instance);
        IContainerRegistry RegisterSingleton(Type from, Type to);
    }

    public static class IContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider)
        {
            return (T)provider.Resolve(typeof(T));
        }
    }

    public static class IContainerRegistryExtensions
    {
        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom
        {
            return registry.RegisterSingleton(typeof(TFrom), typeof(TTo));
        }

        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry registry)
        {
            return registry.RegisterSingleton(typeof(T), typeof(T));
        }
    }

    public class Container : IContainerProvider, IContainerRegistry
    {
        private readonly Dictionary<Type, Type> mappings = new Dictionary<Type, Type>();
        private readonly HashSet<Type> singletonTypes = new HashSet<Type>();
        private readonly Dictionary<Type, object> singletons = new Dictionary<Type, object>();

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            singletons[type] = instance;
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            mappings[from] = to;
            singletonTypes.Add(to);
            return this;
        }

        public object Resolve(Type type)
        {
            lock (singletons)
            {
                if (singletons.TryGetValue(type, out object instance)) return instance;
                Type concrete = mappings.TryGetValue(type, out Type mapped) ? mapped : type;
                if (singletons.TryGetValue(concrete, out instance)) return instance;
                if (concrete.IsAbstract)
                {
                    throw new InvalidOperationException("Nothing is registered for " + type);
                }
                ConstructorInfo constructor = concrete.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
                instance = constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
                if (singletonTypes.Contains(concrete))
                {
                    singletons[concrete] = instance;
                }
                return instance;
            }
        }
    }
}

namespace Prism.DryIoc
{
    using Prism.Ioc;

    /// <summary>
    /// On start-up: makes the container with the event aggregator and itself registered, lets the
    /// application register its types, creates the shell as the main window, then calls
    /// OnInitialized, which shows it.
    /// </summary>
    public abstract class PrismApplication : Application
    {
        public IContainerProvider Container { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Container container = new Container();
            container.RegisterInstance(typeof(IContainerProvider), container);
            container.RegisterSingleton<IEventAggregator, EventAggregator>();
            Container = container;
            RegisterTypes(container);
            MainWindow = CreateShell();
            OnInitialized();
        }

        protected abstract Window CreateShell();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual void OnInitialized()
        {
            MainWindow?.Show();
        }
    }
}
