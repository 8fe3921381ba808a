// Stand-in for MvvmLightLibs: GalaSoft.MvvmLight.Ioc.SimpleIoc, written from its callers.
// One instance per registered type, created by its factory or by constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CommonServiceLocator;

namespace GalaSoft.MvvmLight.Ioc
{
    [AttributeUsage(AttributeTargets.Constructor)]
    public sealed class PreferredConstructorAttribute : Attribute
    {
    }

    /// <summary>
    /// Unlike the real SimpleIoc, which holds an internal lock around registration and resolution,
    /// nothing in this stub is synchronized.
    /// </summary>
    public class SimpleIoc : IServiceLocator
    {
        public static SimpleIoc Default { get; } = new SimpleIoc();

        private readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>>();
        private readonly Dictionary<(Type, string), object> _instances = new Dictionary<(Type, string), object>();

        public void Register<TClass>() where TClass : class => Register<TClass>(false);

        /// <summary>
        /// No check rejects an interface here, while the real SimpleIoc throws ArgumentException
        /// when an interface is registered alone; in this stub the failure comes only when
        /// GetInstance tries to build it and finds no constructor.
        /// </summary>
        public void Register<TClass>(bool createInstanceImmediately) where TClass : class
        {
            Register<TClass, TClass>();
            if (createInstanceImmediately)
            {
                GetInstance<TClass>();
            }
        }

        public void Register<TInterface, TClass>() where TInterface : class where TClass : class, TInterface
        {
            _factories[typeof(TInterface)] = () => construct(typeof(TClass));
        }

        public void Register<TClass>(Func<TClass> factory) where TClass : class
        {
            _factories[typeof(TClass)] = factory;
        }

        public bool IsRegistered<T>() => _factories.ContainsKey(typeof(T));

        public object GetInstance(Type serviceType) => GetInstance(serviceType, null);

        public object GetInstance(Type serviceType, string key)
        {
            if (!_instances.TryGetValue((serviceType, key), out var instance))
            {
                if (!_factories.TryGetValue(serviceType, out var factory))
                {
                    throw new ActivationException("Type not found in cache: " + serviceType.FullName + ".");
                }
                instance = factory();
                _instances[(serviceType, key)] = instance;
            }
            return instance;
        }

        public IEnumerable<object> GetAllInstances(Type serviceType) =>
            _instances.Where(x => x.Key.Item1 == serviceType).Select(x => x.Value).ToList();

        public TService GetInstance<TService>() => (TService)GetInstance(typeof(TService));

        public TService GetInstance<TService>(string key) => (TService)GetInstance(typeof(TService), key);

        public IEnumerable<TService> GetAllInstances<TService>() => GetAllInstances(typeof(TService)).Cast<TService>();

        public object GetService(Type serviceType) => GetInstance(serviceType);

        private object construct(Type type)
        {
            var constructors = type.GetConstructors();
            var constructor = constructors.Length == 1
                ? constructors[0]
                : constructors.FirstOrDefault(c => c.GetCustomAttribute<PreferredConstructorAttribute>() != null);
            if (constructor == null)
            {
                throw new ActivationException("Cannot build instance: Multiple constructors found in " + type.Name + " but none marked with PreferredConstructor.");
            }
            var arguments = constructor.GetParameters().Select(p => GetInstance(p.ParameterType)).ToArray();
            return constructor.Invoke(arguments);
        }
    }
}
