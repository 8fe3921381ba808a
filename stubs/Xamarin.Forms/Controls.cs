// Stand-in for Xamarin.Forms: the views, cells, sources and values that the app's pages use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml.Linq;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms
{
    public class Label : View
    {
        public string Text { get; set; }
    }

    public class Image : View
    {
        public ImageSource Source { get; set; }
        public bool IsOpaque { get; set; }
    }

    public class Button : View
    {
        public string Text { get; set; }
        public FileImageSource Image { get; set; }
        public event EventHandler Clicked;

        public void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class Switch : View
    {
        private bool _isToggled;

        public bool IsToggled
        {
            get => _isToggled;
            set
            {
                if (_isToggled != value)
                {
                    _isToggled = value;
                    Toggled?.Invoke(this, new ToggledEventArgs(value));
                }
            }
        }

        public event EventHandler<ToggledEventArgs> Toggled;
    }

    public class ToggledEventArgs : EventArgs
    {
        public ToggledEventArgs(bool value) => Value = value;
        public bool Value { get; }
    }

    public class ActivityIndicator : View
    {
        public bool IsRunning { get; set; }
    }

    public class StackLayout : Layout
    {
    }

    public class Grid : Layout
    {
        public IList<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public IList<ColumnDefinition> ColumnDefinitions { get; } = new List<ColumnDefinition>();
    }

    public class RowDefinition : BindableObject
    {
    }

    public class ColumnDefinition : BindableObject
    {
    }

    public enum ScrollToPosition
    {
        End = 3,
    }

    public class ScrollView : View
    {
        private View _content;

        public View Content
        {
            get => _content;
            set => Adopt(_content = value);
        }

        public override IEnumerable<Element> LogicalChildren => new Element[] { Content };

        protected internal override void AddContent(object content) => Content = (View)content;

        /// <summary>
        /// Nothing scrolls in this stub. After the ancestry check, which throws the same
        /// ArgumentException as Xamarin.Forms, the task is already complete.
        /// </summary>
        public Task ScrollToAsync(Element element, ScrollToPosition position, bool animated)
        {
            for (var parent = element; parent != this; parent = parent.Parent)
            {
                if (parent == null)
                {
                    throw new ArgumentException("element does not belong to this ScrollView", nameof(element));
                }
            }
            return Task.CompletedTask;
        }
    }

    public abstract class WebViewSource
    {
    }

    public class UrlWebViewSource : WebViewSource
    {
        public string Url { get; set; }
    }

    public class HtmlWebViewSource : WebViewSource
    {
        public string Html { get; set; }
    }

    public class WebView : View
    {
        private WebViewSource _source;

        /// <summary>The page loaded (its URL, or "html" for an HTML string) and the last script run in it.</summary>
        public string LoadedPage { get; private set; }
        public string LastScript { get; private set; }

        public WebViewSource Source
        {
            get => _source;
            set
            {
                _source = value;
                var url = (value as UrlWebViewSource)?.Url;
                if (url != null && url.StartsWith("javascript:"))
                {
                    Eval(url.Substring("javascript:".Length));
                }
                else
                {
                    LoadedPage = url ?? "html";
                    LastScript = null;
                }
            }
        }

        /// <summary>
        /// Eval only records the script and runs nothing, while Xamarin.Forms runs it in the loaded
        /// page.
        /// </summary>
        public void Eval(string script) => LastScript = script;
    }

    public class ViewCell : Element
    {
        private View _view;

        public View View
        {
            get => _view;
            set => Adopt(_view = value);
        }

        public override IEnumerable<Element> LogicalChildren => new Element[] { View };

        protected internal override void AddContent(object content) => View = (View)content;
    }

    public sealed class DataTemplate
    {
        private readonly object _root;
        private readonly XElement _content;

        internal DataTemplate(object root, XElement content)
        {
            _root = root;
            _content = content;
        }

        public object CreateContent() => new XamlLoader(_root, new Dictionary<string, object>()).Create(_content);
    }

    public class ListView : View
    {
        private IEnumerable _itemsSource;
        private object _selectedItem;

        /// <summary>
        /// Any change to the source clears all cells and rebuilds them from ItemTemplate. With
        /// items present and no ItemTemplate set, this stub fails, whereas Xamarin.Forms falls back
        /// to a text cell that shows each item's ToString.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (ReferenceEquals(value, _itemsSource))
                {
                    return;
                }
                if (_itemsSource is INotifyCollectionChanged oldItems)
                {
                    oldItems.CollectionChanged -= onCollectionChanged;
                }
                _itemsSource = value;
                if (value is INotifyCollectionChanged newItems)
                {
                    newItems.CollectionChanged += onCollectionChanged;
                }
                onCollectionChanged(this, null);
            }
        }

        public DataTemplate ItemTemplate { get; set; }

        /// <summary>One cell per item, made from ItemTemplate with the item as BindingContext.</summary>
        public IList<ViewCell> Cells { get; } = new List<ViewCell>();

        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (!Equals(value, _selectedItem))
                {
                    _selectedItem = value;
                    ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(value));
                }
            }
        }

        public bool IsPullToRefreshEnabled { get; set; }
        public bool IsRefreshing { get; set; }
        public ICommand RefreshCommand { get; set; }

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public void NotifyRowTapped(object item)
        {
            SelectedItem = item;
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(item));
        }

        public void BeginRefresh()
        {
            IsRefreshing = true;
            if (RefreshCommand?.CanExecute(null) == true)
            {
                RefreshCommand.Execute(null);
            }
        }

        private void onCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Cells.Clear();
            foreach (var item in _itemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                var cell = (ViewCell)ItemTemplate.CreateContent();
                cell.BindingContext = item;
                cell.Parent = this;
                Cells.Add(cell);
            }
        }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem) => SelectedItem = selectedItem;
        public object SelectedItem { get; }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object item) => Item = item;
        public object Item { get; }
    }

    public class ToolbarItem : Element
    {
        public FileImageSource Icon { get; set; }
        public event EventHandler Clicked;

        public void Activate() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class TapGestureRecognizer : Element
    {
        public event EventHandler Tapped;

        public void SendTapped(View sender) => Tapped?.Invoke(sender, EventArgs.Empty);
    }

    public abstract class ImageSource
    {
        /// <summary>
        /// Every string becomes a file source here. Xamarin.Forms turns an absolute URI whose
        /// scheme is not "file" into a UriImageSource.
        /// </summary>
        public static implicit operator ImageSource(string source) => new FileImageSource { File = source };
    }

    public sealed class FileImageSource : ImageSource
    {
        public string File { get; set; }

        public static implicit operator FileImageSource(string file) => new FileImageSource { File = file };
    }

    public struct Color
    {
        public static readonly Color White = new Color(0xFFFFFFFF);
        public static readonly Color Transparent = new Color(0x00FFFFFF);

        private readonly uint _argb;

        private Color(uint argb) => _argb = argb;

        /// <summary>#RRGGBB or #AARRGGBB.</summary>
        public static Color FromHex(string hex)
        {
            // Only the six- and eight-digit forms match Xamarin.Forms. The three- and four-digit
            // shorthand is read as a plain number, so "#FFF" gives 0xFF000FFF instead of white.
            var argb = uint.Parse(hex.TrimStart('#'), NumberStyles.HexNumber);
            return new Color(hex.Length <= 7 ? argb | 0xFF000000 : argb);
        }
    }

    public sealed class Command : ICommand
    {
        private readonly Action _execute;

        public Command(Action execute) => _execute = execute;

        /// <summary>
        /// CanExecute always answers true and CanExecuteChanged subscriptions are dropped. Unlike
        /// Xamarin.Forms' Command, there is no canExecute overload and no ChangeCanExecute.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute();
    }
}
