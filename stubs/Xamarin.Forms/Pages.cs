// Stand-in for Xamarin.Forms: application, pages and navigation. A page gets OnAppearing when it starts being
// shown (start, new Detail, push, pop) and OnDisappearing when it stops.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public class Application : Element
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }
        public ResourceDictionary Resources { get; set; }
        public Page MainPage { get; set; }
    }

    public sealed class ResourceDictionary : Dictionary<string, object>
    {
    }

    public interface INavigation
    {
        Task PushAsync(Page page);
        Task<Page> PopAsync();
    }

    public class Page : VisualElement
    {
        public string Title { get; set; }
        public FileImageSource Icon { get; set; }
        public IList<ToolbarItem> ToolbarItems { get; } = new List<ToolbarItem>();
        protected bool IsShown { get; private set; }

        public INavigation Navigation
        {
            // The getter itself throws when no NavigationPage is an ancestor. In Xamarin.Forms,
            // Navigation always returns an object, and only a call such as PushAsync on it throws
            // this message.
            get
            {
                for (var parent = Parent; parent != null; parent = parent.Parent)
                {
                    if (parent is NavigationPage navigationPage)
                    {
                        return navigationPage;
                    }
                }
                throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
            }
        }

        /// <summary>The pages shown together with this one.</summary>
        protected virtual IEnumerable<Page> ShownChildren => Enumerable.Empty<Page>();

        protected virtual void OnAppearing()
        {
        }

        protected virtual void OnDisappearing()
        {
        }

        public void SendAppearing()
        {
            if (!IsShown)
            {
                IsShown = true;
                OnAppearing();
                foreach (var child in ShownChildren.ToList())
                {
                    child.SendAppearing();
                }
            }
        }

        public void SendDisappearing()
        {
            if (IsShown)
            {
                IsShown = false;
                foreach (var child in ShownChildren.ToList())
                {
                    child.SendDisappearing();
                }
                OnDisappearing();
            }
        }

        /// <summary>
        /// The task completes at once, while in Xamarin.Forms it completes when the user dismisses
        /// the alert.
        /// </summary>
        public Task DisplayAlert(string title, string message, string cancel)
        {
            Looper.Output($"alert: {title} | {message} [{cancel}]");
            return Task.CompletedTask;
        }
    }

    public class ContentPage : Page
    {
        private View _content;

        public View Content
        {
            get => _content;
            set => Adopt(_content = value);
        }

        public override IEnumerable<Element> LogicalChildren => new Element[] { Content };

        protected internal override void AddContent(object content) => Content = (View)content;
    }

    public class NavigationPage : Page, INavigation
    {
        private readonly List<Page> _stack = new List<Page>();

        public NavigationPage(Page root)
        {
            root.Parent = this;
            _stack.Add(root);
        }

        public Color BarBackgroundColor { get; set; }
        public Page CurrentPage => _stack[_stack.Count - 1];

        protected override IEnumerable<Page> ShownChildren => new[] { CurrentPage };

        public Task PushAsync(Page page)
        {
            var previous = CurrentPage;
            page.Parent = this;
            _stack.Add(page);
            if (IsShown)
            {
                previous.SendDisappearing();
                page.SendAppearing();
            }
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync()
        {
            if (_stack.Count < 2)
            {
                return Task.FromResult<Page>(null);
            }
            var page = CurrentPage;
            _stack.Remove(page);
            if (IsShown)
            {
                page.SendDisappearing();
                CurrentPage.SendAppearing();
            }
            return Task.FromResult(page);
        }
    }

    public class MasterDetailPage : Page
    {
        private Page _master;
        private Page _detail;

        public Page Master
        {
            get => _master;
            set => Adopt(_master = value);
        }

        public Page Detail
        {
            get => _detail;
            set
            {
                var previous = _detail;
                Adopt(_detail = value);
                if (IsShown)
                {
                    previous?.SendDisappearing();
                    value.SendAppearing();
                }
            }
        }

        public bool IsPresented { get; set; }

        protected override IEnumerable<Page> ShownChildren => new[] { Master, Detail };
    }
}
