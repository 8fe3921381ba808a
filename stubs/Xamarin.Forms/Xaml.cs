// Stand-in for Xamarin.Forms' XAML loading: InitializeComponent (written by the XamlG step of
// Xamarin.Forms.targets) loads the page's XAML into the page and fills its x:Name fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Xamarin.Forms
{
    public static class NameScopeExtensions
    {
        /// <summary>
        /// A name that was never registered throws KeyNotFoundException in this stub, whereas
        /// Xamarin.Forms returns null.
        /// </summary>
        public static T FindByName<T>(this Element element, string name) => (T)Xaml.XamlLoader.NameScopes.GetOrCreateValue(element)[name];
    }
}

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions
    {
        /// <summary>
        /// Only Compile is defined here, while Xamarin.Forms also has Skip = 1.
        /// </summary>
        Compile = 2,
    }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) => XamlCompilationOptions = xamlCompilationOptions;
        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    public static class Extensions
    {
        /// <summary>Loads the XAML whose x:Class is callingType (an embedded resource of its assembly) into view.</summary>
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            var xaml = callingType.Assembly.GetManifestResourceNames()
                .Where(x => x.EndsWith(".xaml"))
                .Select(x => XDocument.Load(callingType.Assembly.GetManifestResourceStream(x)).Root)
                .Single(x => (string)x.Attribute(XamlLoader.X + "Class") == callingType.FullName);
            new XamlLoader(view, XamlLoader.NameScopes.GetOrCreateValue(view)).Fill(view, xaml);
            return view;
        }
    }

    internal sealed class XamlLoader
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
        internal static readonly ConditionalWeakTable<object, Dictionary<string, object>> NameScopes =
            new ConditionalWeakTable<object, Dictionary<string, object>>();

        private readonly object _root;
        private readonly Dictionary<string, object> _names;

        internal XamlLoader(object root, Dictionary<string, object> names)
        {
            _root = root;
            _names = names;
        }

        internal object Create(XElement element)
        {
            var type = typeof(XamlLoader).Assembly.GetType("Xamarin.Forms." + element.Name.LocalName)
                ?? throw new InvalidOperationException("Unknown XAML element " + element.Name.LocalName + ".");
            if (type == typeof(DataTemplate))
            {
                return new DataTemplate(_root, element.Elements().Single());
            }
            var created = Activator.CreateInstance(type);
            Fill(created, element);
            return created;
        }

        internal void Fill(object target, XElement element)
        {
            foreach (var attribute in element.Attributes().Where(x => !x.IsNamespaceDeclaration && x.Name != X + "Class" && x.Name != X + "Key"))
            {
                if (attribute.Name == X + "Name")
                {
                    _names[attribute.Value] = target;
                }
                else
                {
                    setAttribute((BindableObject)target, attribute.Name.LocalName, attribute.Value);
                }
            }
            foreach (var child in element.Elements())
            {
                var name = child.Name.LocalName;
                if (name.Contains('.'))
                {
                    var property = target.GetType().GetProperty(name.Substring(name.IndexOf('.') + 1));
                    foreach (var value in child.Elements().Select(Create))
                    {
                        if (property.PropertyType.IsInstanceOfType(value))
                        {
                            property.SetValue(target, value);
                        }
                        else
                        {
                            ((IList)property.GetValue(target)).Add(value);
                        }
                    }
                }
                else if (target is ResourceDictionary resources)
                {
                    resources[(string)child.Attribute(X + "Key")] = Create(child);
                }
                else
                {
                    ((BindableObject)target).AddContent(Create(child));
                }
            }
        }

        private void setAttribute(BindableObject target, string name, string text)
        {
            var handledEvent = target.GetType().GetEvent(name);
            if (handledEvent != null)
            {
                var handler = _root.GetType().GetMethod(text, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                handledEvent.AddEventHandler(target, Delegate.CreateDelegate(handledEvent.EventHandlerType, _root, handler));
                return;
            }
            // Only {Binding} and {StaticResource} with a plain path are recognised here. Other
            // markup, such as {DynamicResource} or {x:Static}, is set as literal text, whereas
            // Xamarin.Forms evaluates it. StaticResource also reads only
            // Application.Current.Resources instead of searching the enclosing resource
            // dictionaries first.
            var markup = Regex.Match(text, @"^\{(Binding|StaticResource)\s+(?:Path=)?([\w.]+)\s*\}$");
            if (!markup.Success)
            {
                target.SetValue(name, text);
            }
            else if (markup.Groups[1].Value == "StaticResource")
            {
                target.SetValue(name, Application.Current.Resources[markup.Groups[2].Value]);
            }
            else if (target.GetType().GetProperty(name)?.PropertyType == typeof(Binding))
            {
                target.SetValue(name, new Binding(markup.Groups[2].Value));
            }
            else
            {
                target.AddBinding(markup.Groups[2].Value, value => target.SetValue(name, value));
            }
        }
    }
}
