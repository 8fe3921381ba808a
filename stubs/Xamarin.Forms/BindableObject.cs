// Stand-in for Xamarin.Forms: the base of every element. Properties are set by name (the CLR property where
// there is one, otherwise a plain value), bindings follow INotifyPropertyChanged, BindingContext flows down.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Xamarin.Forms
{
    public class BindableObject
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly List<BindingExpression> _bindings = new List<BindingExpression>();
        private object _bindingContext;
        private bool _bindingContextIsLocal;

        public object BindingContext
        {
            get => _bindingContext;
            set
            {
                _bindingContextIsLocal = true;
                applyBindingContext(value);
            }
        }

        internal void SetInheritedBindingContext(object value)
        {
            if (!_bindingContextIsLocal)
            {
                applyBindingContext(value);
            }
        }

        private void applyBindingContext(object value)
        {
            _bindingContext = value;
            foreach (var binding in _bindings.ToList())
            {
                binding.Attach(value);
            }
            foreach (var child in LogicalChildren)
            {
                child.SetInheritedBindingContext(value);
            }
        }

        /// <summary>The children that inherit the BindingContext and that the device shows.</summary>
        public virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

        internal void AddBinding(string path, Action<object> apply)
        {
            var binding = new BindingExpression(path, apply);
            _bindings.Add(binding);
            binding.Attach(_bindingContext);
        }

        public void SetValue(string name, object value)
        {
            var property = GetType().GetProperty(name);
            if (property != null && property.CanWrite)
            {
                property.SetValue(this, Convert(value, property.PropertyType));
            }
            else
            {
                _values[name] = value;
            }
        }

        public object GetValue(string name)
        {
            var property = GetType().GetProperty(name);
            return property != null ? property.GetValue(this) : _values.GetValueOrDefault(name);
        }

        protected internal virtual void AddContent(object content)
        {
            throw new InvalidOperationException(GetType().Name + " takes no content in XAML.");
        }

        internal static object Convert(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            var text = System.Convert.ToString(value, CultureInfo.InvariantCulture);
            if (type == typeof(ImageSource) || type == typeof(FileImageSource))
            {
                return new FileImageSource { File = text };
            }
            if (type == typeof(Color))
            {
                return text.StartsWith("#") ? Color.FromHex(text) : typeof(Color).GetField(text).GetValue(null);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private sealed class BindingExpression
        {
            private readonly string[] _path;
            private readonly Action<object> _apply;
            private readonly List<(INotifyPropertyChanged Source, string Property)> _sources = new List<(INotifyPropertyChanged, string)>();
            private object _context;

            public BindingExpression(string path, Action<object> apply)
            {
                _path = path.Split('.');
                _apply = apply;
            }

            /// <summary>
            /// The path is split on dots only, so indexer steps such as "Items[0]" resolve to null
            /// here, while Xamarin.Forms bindings accept them.
            /// </summary>
            public void Attach(object context)
            {
                foreach (var source in _sources)
                {
                    source.Source.PropertyChanged -= onSourceChanged;
                }
                _sources.Clear();
                _context = context;
                if (context == null)
                {
                    return;
                }
                object value = context;
                foreach (var part in _path)
                {
                    if (value == null)
                    {
                        break;
                    }
                    if (value is INotifyPropertyChanged notifying)
                    {
                        notifying.PropertyChanged += onSourceChanged;
                        _sources.Add((notifying, part));
                    }
                    value = value.GetType().GetProperty(part)?.GetValue(value);
                }
                _apply(value);
            }

            private void onSourceChanged(object sender, PropertyChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.PropertyName) || _sources.Any(x => x.Source == sender && x.Property == e.PropertyName))
                {
                    Attach(_context);
                }
            }
        }
    }

    public class Element : BindableObject
    {
        /// <summary>
        /// Setting Parent alone passes on no BindingContext in this stub; only Adopt does. In
        /// Xamarin.Forms, an element takes its parent's BindingContext as soon as its Parent is
        /// set.
        /// </summary>
        public Element Parent { get; internal set; }
        public string ClassId { get; set; }

        internal void Adopt(Element child)
        {
            if (child != null)
            {
                child.Parent = this;
                child.SetInheritedBindingContext(BindingContext);
            }
        }
    }

    public class VisualElement : Element
    {
        private Style _style;

        public VisualElement()
        {
            Triggers.CollectionChanged += (s, e) =>
            {
                foreach (DataTrigger trigger in e.NewItems)
                {
                    AddBinding(trigger.Binding.Path, value => trigger.Evaluate(this, value));
                }
            };
        }

        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public double Opacity { get; set; } = 1;
        public Color BackgroundColor { get; set; }
        public double HeightRequest { get; set; } = -1;
        public double WidthRequest { get; set; } = -1;
        public ObservableCollection<DataTrigger> Triggers { get; } = new ObservableCollection<DataTrigger>();

        /// <summary>
        /// Each setter is written straight over the current value, and a value set earlier is lost.
        /// Replacing the style does not undo the old setters, and a null style throws. In
        /// Xamarin.Forms, locally set values take precedence over a style, and a replaced style is
        /// unapplied.
        /// </summary>
        public Style Style
        {
            get => _style;
            set
            {
                _style = value;
                foreach (var setter in value.Setters)
                {
                    SetValue(setter.Property, setter.Value);
                }
            }
        }
    }

    public class View : VisualElement
    {
        public IList<TapGestureRecognizer> GestureRecognizers { get; } = new List<TapGestureRecognizer>();
    }

    public abstract class Layout : View
    {
        protected Layout()
        {
            // Only additions are handled here. A removed child keeps its Parent and its inherited
            // BindingContext, whereas Xamarin.Forms clears the Parent of a child removed from a
            // layout.
            Children.CollectionChanged += (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (View child in e.NewItems)
                    {
                        Adopt(child);
                    }
                }
            };
        }

        public ObservableCollection<View> Children { get; } = new ObservableCollection<View>();

        public override IEnumerable<Element> LogicalChildren => Children;

        protected internal override void AddContent(object content) => Children.Add((View)content);
    }
}
