// Stand-in for the Android phone and Xamarin.Forms' renderer. It starts the app as Android does (the activity
// marked MainLauncher), prints the screen as text after each command, numbers what a user can tap, and takes
// the commands show, tap N, back, menu, pull, wait S.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace DeviceStandIn
{
    public sealed class Phone
    {
        private readonly TextWriter _output;
        private Func<string, string> _do;

        public Phone(TextWriter output) => _output = output;

        /// <summary>
        /// Starts the app in a new process, as a tap on its launcher icon does: the app and the stand-ins load
        /// afresh, so none of their statics outlives the previous start.
        /// </summary>
        public string Start()
        {
            var process = new ProcessContext().LoadFromAssemblyPath(typeof(Phone).Assembly.Location).GetType(typeof(AppProcess).FullName);
            _do = (Func<string, string>)Delegate.CreateDelegate(typeof(Func<string, string>), Activator.CreateInstance(process, _output), "Do");
            return _do("show");
        }

        public string Do(string command) => _do(command);

        private sealed class ProcessContext : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName assemblyName)
            {
                var path = Path.Combine(AppContext.BaseDirectory, assemblyName.Name + ".dll");
                return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }
    }

    /// <summary>The app's process on the phone, and the phone's screen.</summary>
    public sealed class AppProcess
    {
        private readonly TextWriter _output;
        private readonly StringBuilder _shown = new StringBuilder();
        private readonly List<(Action Tap, bool Enabled)> _tappables = new List<(Action, bool)>();
        private readonly Looper _looper = new Looper();

        public AppProcess(TextWriter output)
        {
            _output = output;
            Looper.Output = line => _shown.AppendLine(line);
            // the app's files folder, made at install
            Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
            var launcher = Directory.GetFiles(AppContext.BaseDirectory, "*.dll")
                .SelectMany(typesOf)
                .First(x => x.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            _looper.Post(_ => Activity.Launch(launcher), null);
        }

        private static Page mainPage => Application.Current?.MainPage;

        public string Do(string command)
        {
            var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.FirstOrDefault() == "wait" && words.Length == 2 && double.TryParse(words[1], out var seconds))
            {
                _looper.Run(TimeSpan.FromSeconds(seconds), false);
            }
            else
            {
                // user input is queued to the UI thread, as the main looper does
                _looper.Post(_ => input(command, words), null);
            }
            return show();
        }

        private void input(string command, string[] words)
        {
            var master = mainPage as MasterDetailPage;
            switch (words.FirstOrDefault())
            {
                case "show":
                    break;
                case "tap" when words.Length == 2 && int.TryParse(words[1], out var number) && number >= 1 && number <= _tappables.Count:
                    if (_tappables[number - 1].Enabled)
                    {
                        _tappables[number - 1].Tap();
                    }
                    else
                    {
                        _shown.AppendLine($"[{number}] is disabled");
                    }
                    break;
                case "back" when master?.IsPresented == true:
                    master.IsPresented = false;
                    break;
                case "back":
                    if (((master?.Detail ?? mainPage) as NavigationPage)?.PopAsync().Result == null)
                    {
                        // nothing left to pop: the activity closes, as Android does
                        Activity.Current?.Finish();
                    }
                    break;
                case "menu" when master != null:
                    master.IsPresented = !master.IsPresented;
                    break;
                case "pull":
                    var list = descendants(screen()).OfType<ListView>().FirstOrDefault(x => x.IsPullToRefreshEnabled);
                    if (list != null)
                    {
                        list.BeginRefresh();
                    }
                    else
                    {
                        _shown.AppendLine("nothing to pull");
                    }
                    break;
                default:
                    _shown.AppendLine("unknown command: " + command + " (show, tap N, back, menu, pull, wait S, quit)");
                    break;
            }
        }

        /// <summary>The types of an app (an assembly built on Mono.Android), loaded in this process.</summary>
        private static IEnumerable<Type> typesOf(string assemblyPath)
        {
            try
            {
                var assembly = AssemblyLoadContext.GetLoadContext(typeof(AppProcess).Assembly)
                    .LoadFromAssemblyName(AssemblyName.GetAssemblyName(assemblyPath));
                return assembly.GetReferencedAssemblies().Any(x => x.Name == "Mono.Android") ? assembly.GetTypes() : Type.EmptyTypes;
            }
            catch (Exception e) when (e is BadImageFormatException || e is FileLoadException || e is FileNotFoundException)
            {
                return Type.EmptyTypes;
            }
        }

        /// <summary>The page on screen; none while an activity that doesn't show the app is in front.</summary>
        private static Page screen()
        {
            // Xamarin.Forms also renders pages in a FormsApplicationActivity, but this stub shows
            // a blank screen for that activity and for any other activity not derived from
            // FormsAppCompatActivity.
            var page = Activity.Current is FormsAppCompatActivity ? mainPage : null;
            if (page is MasterDetailPage master)
            {
                page = master.IsPresented ? master.Master : master.Detail;
            }
            return page is NavigationPage navigation ? navigation.CurrentPage : page;
        }

        private static IEnumerable<Element> descendants(Element element) =>
            element == null ? Enumerable.Empty<Element>() : element.LogicalChildren.SelectMany(descendants).Prepend(element);

        /// <summary>Lets the UI thread run until the app is idle, then prints what happened and the screen.</summary>
        private string show()
        {
            _looper.Run(TimeSpan.FromSeconds(10), true);
            _tappables.Clear();
            var page = screen();
            if (page != null)
            {
                var lines = new List<string> { "== " + ((mainPage as MasterDetailPage)?.IsPresented == true ? "menu" : page.Title) + " ==" };
                if (page.ToolbarItems.Any())
                {
                    lines.Add("toolbar: " + string.Join("  ", page.ToolbarItems.Select(x => number(x.Activate, true) + imageName(x.Icon))));
                }
                walk((page as ContentPage)?.Content, lines, null);
                _shown.AppendLine(string.Join(Environment.NewLine, lines));
            }
            else
            {
                _shown.AppendLine(Activity.Current == null ? "(app closed)" : "(blank screen)");
            }
            var shown = _shown.ToString();
            _shown.Clear();
            _output.Write(shown);
            return shown;
        }

        private string number(Action tap, bool enabled)
        {
            _tappables.Add((tap, enabled));
            return $"[{_tappables.Count}] ";
        }

        /// <summary>Adds what the element shows; inside a list row, the row's own look is left to the row.</summary>
        private void walk(Element element, List<string> parts, Element row)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            var text = element switch
            {
                Label label => label.Text,
                Image image => "img " + imageName(image.Source),
                Button button => "button " + (button.Text ?? imageName(button.Image)),
                Switch toggle => "switch " + (toggle.IsToggled ? "on" : "off"),
                ActivityIndicator indicator => indicator.IsRunning ? "(loading)" : null,
                _ => null,
            };
            Action tap = element switch
            {
                Button button => button.SendClicked,
                Switch toggle => () => toggle.IsToggled = !toggle.IsToggled,
                View view when view.GestureRecognizers.Any() => () => view.GestureRecognizers.ToList().ForEach(x => x.SendTapped(view)),
                _ => null,
            };
            if (!string.IsNullOrEmpty(text))
            {
                var enabled = isEnabled(element);
                parts.Add((tap == null ? "" : number(tap, enabled)) + text + marks(element, row, tap != null && !enabled));
            }
            if (element is WebView webView)
            {
                addWebView(webView, parts);
            }
            if (element is ListView list)
            {
                foreach (var cell in list.Cells)
                {
                    // a row is tapped whatever its content looks like; the app decides what a tap does
                    var rowNumber = number(() => list.NotifyRowTapped(cell.BindingContext), true);
                    var rowParts = new List<string>();
                    walk(cell.View, rowParts, cell.View);
                    parts.Add(rowNumber + "row" + marks(cell.View, null, !isEnabled(cell.View)) + ": " + string.Join(" | ", rowParts));
                }
                parts.Add(list.IsRefreshing ? "(refreshing)" : list.Cells.Any() ? null : "(empty list)");
                parts.RemoveAll(x => x == null);
            }
            foreach (var child in element.LogicalChildren)
            {
                walk(child, parts, row);
            }
        }

        private static bool isEnabled(Element element)
        {
            for (; element != null; element = element.Parent)
            {
                if (element is VisualElement visual && !visual.IsEnabled)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// "(disabled)" for what can't be tapped, "(greyed)" below full opacity: the element's own (a label's only
        /// tints its text) and its containers' up to the row or the page.
        /// </summary>
        private static string marks(Element element, Element row, bool disabled)
        {
            var opacity = element is Label ? 1 / ((Label)element).Opacity : 1.0;
            for (; element != null && element != row && !(element is ViewCell) && !(element is Page); element = element.Parent)
            {
                opacity *= (element as VisualElement)?.Opacity ?? 1;
            }
            var marks = new[] { disabled ? "disabled" : null, opacity < 1 ? "greyed" : null }.Where(x => x != null).ToList();
            return marks.Any() ? " (" + string.Join(", ", marks) + ")" : "";
        }

        /// <summary>The image's file name; "(missing)" when neither the app's drawables nor the file system hold it.</summary>
        private static string imageName(ImageSource source)
        {
            var file = (source as FileImageSource)?.File;
            if (file == null)
            {
                return "(none)";
            }
            var drawable = Path.Combine(AppContext.BaseDirectory, "Resources", "drawable", file);
            var exists = Path.IsPathRooted(file) ? File.Exists(file) : File.Exists(drawable) || File.Exists(drawable + ".png");
            return Path.GetFileName(file) + (exists ? "" : " (missing)");
        }

        /// <summary>The page loaded (file:///android_asset/X is the app's Assets/X) and the last script run in it.</summary>
        private static void addWebView(WebView webView, List<string> parts)
        {
            if (webView.LoadedPage == null)
            {
                parts.Add("web: (blank)");
                return;
            }
            const string assets = "file:///android_asset/";
            var path = webView.LoadedPage.StartsWith(assets) ? Path.Combine(AppContext.BaseDirectory, "Assets", webView.LoadedPage.Substring(assets.Length)) : null;
            var html = path != null && File.Exists(path) ? File.ReadAllText(path) : null;
            parts.Add("web: " + webView.LoadedPage + (html == null ? " (can't load)" : ""));
            if (webView.LastScript != null)
            {
                var function = Regex.Match(webView.LastScript, @"^\s*(\w+)\s*\(").Groups[1].Value;
                var defined = function == "" || html != null && Regex.IsMatch(html, @"function\s+" + function + @"\s*\(");
                parts.Add("script: " + webView.LastScript + (defined ? "" : " (error: " + function + " is not defined)"));
            }
        }
    }
}
