// Stand-in for Xamarin.Forms: Device, MessagingCenter and DependencyService, all on the one UI thread (Looper).
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Device
    {
        public static string RuntimePlatform { get; internal set; }

        public static void OnPlatform(Action iOS = null, Action Android = null, Action WinPhone = null)
        {
            var action = RuntimePlatform == "iOS" ? iOS : RuntimePlatform == "Android" ? Android : WinPhone;
            action?.Invoke();
        }

        public static T OnPlatform<T>(T iOS, T Android, T WinPhone) =>
            RuntimePlatform == "iOS" ? iOS : RuntimePlatform == "Android" ? Android : WinPhone;

        /// <summary>Calls back on the UI thread every interval while the callback returns true.</summary>
        public static void StartTimer(TimeSpan interval, Func<bool> callback) => Looper.Main.AddTimer(interval, callback);

        public static void OpenUri(Uri uri) => Looper.Output("open uri: " + uri);
    }

    public static class MessagingCenter
    {
        /// <summary>
        /// Subscribers are kept here by strong reference, unlike Xamarin.Forms, which holds them
        /// weakly.
        /// </summary>
        private static readonly List<(object Subscriber, string Message, Type SenderType, Action<object> Callback)> _subscriptions =
            new List<(object, string, Type, Action<object>)>();

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null)
            where TSender : class
        {
            _subscriptions.Add((subscriber, message, typeof(TSender), sender =>
            {
                if (source == null || source == sender)
                {
                    callback((TSender)sender);
                }
            }));
        }

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class
        {
            _subscriptions.RemoveAll(x => x.Subscriber == subscriber && x.Message == message && x.SenderType == typeof(TSender));
        }

        public static void Send<TSender>(TSender sender, string message) where TSender : class
        {
            foreach (var subscription in _subscriptions.Where(x => x.Message == message && x.SenderType == typeof(TSender)).ToList())
            {
                subscription.Callback(sender);
            }
        }
    }

    public static class DependencyService
    {
        private static readonly Dictionary<Type, Type> _implementations = new Dictionary<Type, Type>();
        private static readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            _implementations[typeof(T)] = typeof(TImpl);
        }

        /// <summary>One global instance of the implementation registered for T, or null.</summary>
        public static T Get<T>() where T : class
        {
            // Knows only types given to Register and has no fetch-target choice, unlike
            // Xamarin.Forms, which also finds types through Dependency attributes.
            if (!_instances.TryGetValue(typeof(T), out var instance) && _implementations.TryGetValue(typeof(T), out var implementation))
            {
                _instances[typeof(T)] = instance = Activator.CreateInstance(implementation);
            }
            return (T)instance;
        }
    }
}
