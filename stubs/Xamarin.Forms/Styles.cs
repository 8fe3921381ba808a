// Stand-in for Xamarin.Forms: Binding, Style, Setter and DataTrigger as the app's XAML uses them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Xamarin.Forms
{
    public sealed class Binding
    {
        /// <summary>
        /// Binding holds only a path here, with none of the mode, source or converter of the
        /// Xamarin.Forms Binding.
        /// </summary>
        public Binding(string path) => Path = path;
        public string Path { get; }
    }

    public class Setter : BindableObject
    {
        /// <summary>
        /// Property is a name string here, unlike Xamarin.Forms, where it is a BindableProperty.
        /// </summary>
        public string Property { get; set; }
        public object Value { get; set; }
    }

    public class Style : BindableObject
    {
        public IList<Setter> Setters { get; } = new List<Setter>();

        protected internal override void AddContent(object content) => Setters.Add((Setter)content);
    }

    /// <summary>Applies its setters while the bound value equals Value, and undoes them when it stops.</summary>
    public class DataTrigger : BindableObject
    {
        private Dictionary<string, object> _undo;

        public Binding Binding { get; set; }
        public object Value { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();

        protected internal override void AddContent(object content) => Setters.Add((Setter)content);

        internal void Evaluate(BindableObject target, object boundValue)
        {
            var matches = System.Convert.ToString(boundValue, CultureInfo.InvariantCulture) == System.Convert.ToString(Value, CultureInfo.InvariantCulture);
            if (matches && _undo == null)
            {
                _undo = Setters.ToDictionary(x => x.Property, x => target.GetValue(x.Property));
                foreach (var setter in Setters)
                {
                    target.SetValue(setter.Property, setter.Value);
                }
            }
            else if (!matches && _undo != null)
            {
                foreach (var value in _undo)
                {
                    target.SetValue(value.Key, value.Value);
                }
                _undo = null;
            }
        }
    }
}
