// Stands in for an Android phone running the app: starts the launcher activity, shows pages as the
// Forms platform does (platform-enabled, laid out on a 360x640 portrait screen, sent Appearing and
// Disappearing), shows alerts and action sheets, and prints the visible page as text after each
// command. Commands: tap N, menu, back, search TEXT, refresh, rotate, answer N, token T, wait, quit.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Android
{
    public static class AndroidDevice
    {
        static readonly object subscriber = new object();
        static readonly StringBuilder output = new StringBuilder();
        static readonly List<object> dialogs = new List<object>();
        static readonly ConditionalWeakTable<ListView, StrongBox<object>> scrolledTo = new ConditionalWeakTable<ListView, StrongBox<object>>();
        static List<Page> shown = new List<Page>();
        static List<Action> taps = new List<Action>();

        public static Size ScreenSize { get; private set; } = new Size(360, 640);

        public static Activity Activity { get; private set; }

        /// <summary>
        /// Exceptions that escaped the main thread (the app's crashes) since the last start.
        /// </summary>
        public static List<Exception> Crashes { get; } = new List<Exception>();

        /// <summary>
        /// The push service's callback for a new token (the head sets it; `token T` calls it).
        /// </summary>
        public static Action<string> OnNewToken { get; set; }

        public static bool Quit { get; private set; }

        /// <summary>
        /// Starts the app as Android does: the MainLauncher activity of the assembly, with an Intent
        /// whose string extras come from "--name value" pairs; returns the first screen.
        /// </summary>
        public static string Launch(Assembly app, params string[] args)
        {
            var type = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var intent = new Intent();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i].StartsWith("--"))
                    intent.PutExtra(args[i].Substring(2), args[i + 1]);
            }
            lock (output)
                output.Clear();
            Crashes.Clear();
            dialogs.Clear();
            shown = new List<Page>();
            taps = new List<Action>();
            Quit = false;
            ScreenSize = new Size(360, 640);
            _ = HttpWatch.Instance;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, alert) => dialogs.Add(alert));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (page, sheet) => dialogs.Add(sheet));
            MainLooper.Instance.AfterWork = ShowPages;

            MainLooper.Instance.Post(_ =>
            {
                Activity = (Activity)Activator.CreateInstance(type);
                Activity.Intent = intent;
                Activity.Launch(null);
            }, null);
            return Screen();
        }

        /// <summary>
        /// Runs one command on the main thread, waits until the app is idle and returns what was
        /// printed meanwhile followed by the screen.
        /// </summary>
        public static string Run(string command)
        {
            command = (command ?? "").Trim();
            var space = command.IndexOf(' ');
            var verb = space < 0 ? command : command.Substring(0, space);
            var arg = space < 0 ? "" : command.Substring(space + 1).Trim();
            if (verb == "quit")
            {
                Quit = true;
                return "";
            }
            if (verb == "wait")
                Thread.Sleep(int.TryParse(arg, out var ms) ? ms : 2000);
            else if (verb != "")
                MainLooper.Instance.Post(_ => Execute(verb, arg), null);
            return Screen();
        }

        /// <summary>
        /// The console: the first screen, then one command a line from standard input.
        /// </summary>
        public static int Main(string[] args)
        {
            Console.WriteLine(Launch(Assembly.GetEntryAssembly(), args));
            string line;
            while (!Quit && (line = Console.ReadLine()) != null)
            {
                var text = Run(line);
                if (text.Length > 0)
                    Console.WriteLine(text);
            }
            return 0;
        }

        public static void Print(string line)
        {
            lock (output)
                output.AppendLine(line);
        }

        internal static void Crash(Exception e)
        {
            Crashes.Add(e);
            Print("FATAL EXCEPTION: " + e.GetType().FullName + ": " + e.Message);
            Console.Error.WriteLine(e);
        }

        /// <summary>
        /// What the apps that answer an Intent show: the share sheet, the PDF viewer, the browser.
        /// </summary>
        internal static void Open(Intent intent)
        {
            var data = intent.Data?.ToString();
            if (intent.Action == Intent.ActionChooser && intent.Target != null)
            {
                Print($"Share sheet: {intent.Target.GetStringExtra(Intent.ExtraSubject)} | {intent.Target.GetStringExtra(Intent.ExtraText)}");
            }
            else if (intent.Action == Intent.ActionView && intent.Type == "application/pdf")
            {
                var path = new Uri(data).LocalPath;
                Print(File.Exists(path) ? $"PDF viewer: {path} ({new FileInfo(path).Length} bytes)" : "PDF viewer: cannot open " + data);
            }
            else if (intent.Action == Intent.ActionView)
            {
                Print("Browser: " + data);
            }
            else
            {
                Print("No app can do " + intent.Action);
            }
        }

        static string Screen()
        {
            // A page still busy (its data loading off the main thread) is waited for, up to the limit.
            var clock = Stopwatch.StartNew();
            string screen = null;
            do
            {
                while (clock.ElapsedMilliseconds < 15000 && !(MainLooper.Instance.IsIdle(250) && HttpWatch.Instance.InFlight == 0))
                    Thread.Sleep(10);
                MainLooper.Instance.Send(_ => screen = Draw(), null);
            }
            while (screen.Contains("(busy)") && clock.ElapsedMilliseconds < 5000);
            lock (output)
            {
                screen = output + screen;
                output.Clear();
            }
            return screen;
        }

        static void Execute(string verb, string arg)
        {
            int.TryParse(arg, out var n);
            var flyout = Application.Current?.MainPage as FlyoutPage;
            var page = VisiblePage();
            switch (verb)
            {
                case "tap":
                    if (dialogs.Count > 0)
                        Print("(a dialog is open: answer it)");
                    else if (n >= 1 && n <= taps.Count)
                        taps[n - 1]();
                    else
                        Print($"(nothing numbered {arg})");
                    break;
                case "menu":
                    if (flyout != null)
                        flyout.IsPresented = !flyout.IsPresented;
                    break;
                case "back":
                    if (dialogs.Count > 0)
                        Answer(0);
                    else if (flyout != null && flyout.IsPresented)
                        flyout.IsPresented = false;
                    else if (Application.Current?.MainPage?.SendBackButtonPressed() != true)
                        Print("(the app went to the background)");
                    break;
                case "search":
                    var field = Views(page).OfType<InputView>().FirstOrDefault(v => v is SearchBar || v is Entry);
                    if (field != null)
                        field.Text = arg;
                    else
                        Print("(no search field here)");
                    break;
                case "refresh":
                    var list = Views(page).OfType<ListView>().FirstOrDefault(l => l.IsPullToRefreshEnabled);
                    if (list != null)
                        list.SendRefreshing();
                    else
                        Print("(nothing to refresh here)");
                    break;
                case "rotate":
                    // Only the screen size and orientation change, and the shown pages are laid
                    // out again. Android by default destroys and recreates the activity on a
                    // rotation unless the activity declares that it handles orientation changes,
                    // and nothing here calls the activity at all.
                    ScreenSize = new Size(ScreenSize.Height, ScreenSize.Width);
                    Device.Info.CurrentOrientation = ScreenSize.Width > ScreenSize.Height ? DeviceOrientation.Landscape : DeviceOrientation.Portrait;
                    foreach (var p in shown)
                        LayOut(p);
                    break;
                case "answer":
                    if (dialogs.Count > 0)
                        Answer(n);
                    else
                        Print("(no dialog to answer)");
                    break;
                case "token":
                    OnNewToken?.Invoke(arg);
                    break;
                default:
                    Print("(commands: tap N, menu, back, search TEXT, refresh, rotate, answer N, token T, wait [ms], quit)");
                    break;
            }
        }

        /// <summary>
        /// Answers the open dialog with its N-th choice; 0 dismisses it as the back key does.
        /// </summary>
        static void Answer(int n)
        {
            var dialog = dialogs[0];
            var choices = Choices(dialog);
            if (n < 0 || n > choices.Count)
            {
                Print($"(no answer {n})");
                return;
            }
            dialogs.RemoveAt(0);
            if (dialog is AlertArguments alert)
                alert.SetResult(n == 1 && alert.Accept != null);
            else
                ((ActionSheetArguments)dialog).SetResult(n > 0 ? choices[n - 1] : null);
        }

        static List<string> Choices(object dialog)
        {
            if (dialog is AlertArguments alert)
                return new[] { alert.Accept, alert.Cancel }.Where(c => c != null).ToList();
            var sheet = (ActionSheetArguments)dialog;
            return new[] { sheet.Destruction }.Concat(sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { sheet.Cancel }).Where(c => c != null).ToList();
        }

        /// <summary>
        /// The page on screen: the top modal or the main page, down through the side menu (the
        /// menu when open, else the detail) and the navigation stacks.
        /// </summary>
        static Page VisiblePage()
        {
            var main = Application.Current?.MainPage;
            var page = main?.Navigation.ModalStack.LastOrDefault() ?? main;
            while (true)
            {
                if (page is FlyoutPage flyout)
                    page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                else if (page is NavigationPage navigation)
                    page = navigation.CurrentPage;
                else if (page is MultiPage<Page> multi)
                    page = multi.CurrentPage;
                else
                    return page;
            }
        }

        /// <summary>
        /// The pages the platform shows: the root, the side menu and its detail, and the top of
        /// each navigation stack.
        /// </summary>
        static List<Page> ShownPages()
        {
            var pages = new List<Page>();
            void Add(Page page)
            {
                if (page == null)
                    return;
                pages.Add(page);
                if (page is FlyoutPage flyout)
                {
                    Add(flyout.Flyout);
                    Add(flyout.Detail);
                }
                else if (page is NavigationPage navigation)
                    Add(navigation.CurrentPage);
                else if (page is MultiPage<Page> multi)
                    Add(multi.CurrentPage);
            }
            var main = Application.Current?.MainPage;
            Add(main?.Navigation.ModalStack.LastOrDefault() ?? main);
            return pages;
        }

        /// <summary>
        /// After each piece of main-thread work: pages no longer shown disappear, new ones are
        /// platform-enabled, laid out on the screen and appear.
        /// </summary>
        static void ShowPages()
        {
            var now = ShownPages();
            var gone = shown.Where(p => !now.Contains(p)).Reverse().ToList();
            var added = now.Where(p => !shown.Contains(p)).ToList();
            shown = now;
            foreach (var page in gone)
                ((IPageController)page).SendDisappearing();
            foreach (var page in added)
            {
                ((IVisualElementController)page).IsPlatformEnabled = true;
                LayOut(page);
                ((IPageController)page).SendAppearing();
            }
        }

        static void LayOut(Page page)
        {
            var screen = new Rectangle(0, 0, ScreenSize.Width, ScreenSize.Height);
            if (page is IFlyoutPageController flyout)
            {
                flyout.FlyoutBounds = screen;
                flyout.DetailBounds = screen;
            }
            page.Layout(screen);
        }

        /// <summary>
        /// Hidden, fully transparent, or moved aside by its own width (as TabPage hides tabs).
        /// </summary>
        static bool Hidden(Element element)
        {
            return element is VisualElement v && (!v.IsVisible || v.Opacity <= 0 || v.Width > 0 && Math.Abs(v.TranslationX) >= v.Width);
        }

        static IEnumerable<Element> Views(Element element)
        {
            if (element == null || Hidden(element))
                yield break;
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var view in Views(child))
                    yield return view;
        }

        static string Draw()
        {
            taps = new List<Action>();
            var page = VisiblePage();
            if (page == null)
                return "(blank screen)";
            var lines = new List<string>();
            var landscape = ScreenSize.Width > ScreenSize.Height ? " (landscape)" : "";
            lines.Add($"=== {page.Title} ==={landscape}");
            var items = new List<ToolbarItem>();
            for (Element e = page; e != null; e = e.Parent)
            {
                if (e is Page p)
                    items.AddRange(p.ToolbarItems);
            }
            var toolbar = items.Where(i => i.IsEnabled).Select(i => Number(() => ((IMenuItemController)i).Activate()) + " " + (i.Text ?? Image(i.IconImageSource))).ToList();
            if (toolbar.Count > 0)
                lines.Add("toolbar: " + string.Join("  ", toolbar));
            Walk(page, lines, false);
            foreach (var dialog in dialogs.Take(1))
            {
                if (dialog is AlertArguments alert)
                {
                    lines.Add("--- alert: " + alert.Title);
                    if (!string.IsNullOrEmpty(alert.Message))
                        lines.Add(alert.Message);
                }
                else
                {
                    lines.Add("--- action sheet: " + ((ActionSheetArguments)dialog).Title);
                }
                lines.AddRange(Choices(dialog).Select((c, i) => $"answer {i + 1}: {c}"));
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>
        /// Prints an element and its visible children into lines (or, inline, into one line's
        /// parts). A tappable element, a horizontal stack, a list row and a grid row of several
        /// columns each make one line.
        /// </summary>
        static void Walk(Element element, List<string> sink, bool inline)
        {
            if (Hidden(element))
                return;
            var tap = Tap(element);
            if (!inline && (tap != null || element is StackLayout stack && stack.Orientation == StackOrientation.Horizontal))
            {
                var parts = new List<string>();
                Walk(element, parts, true);
                if (parts.Count > 0)
                    sink.Add(string.Join("  ", parts));
                return;
            }
            if (tap != null)
                sink.Add(Number(tap));
            var text = Describe(element);
            if (!string.IsNullOrWhiteSpace(text))
                sink.Add(inline ? text.Replace(Environment.NewLine, " ").Replace('\n', ' ') : text);
            if (element is ListView list)
            {
                Rows(list, sink);
                return;
            }
            var children = ((IElementController)element).LogicalChildren.ToList();
            if (element is Grid)
            {
                children = children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn).ToList();
                if (!inline && children.Select(Grid.GetColumn).Distinct().Count() > 1)
                {
                    foreach (var row in children.GroupBy(Grid.GetRow))
                    {
                        var cells = row.Select(c => { var p = new List<string>(); Walk(c, p, true); return string.Join("  ", p); }).Where(c => c.Length > 0).ToList();
                        if (cells.Count > 0)
                            sink.Add(string.Join(" | ", cells));
                    }
                    return;
                }
            }
            foreach (var child in children)
                Walk(child, sink, inline);
        }

        static void Rows(ListView list, List<string> sink)
        {
            if (!scrolledTo.TryGetValue(list, out var scrolled))
            {
                scrolled = new StrongBox<object>();
                scrolledTo.Add(list, scrolled);
                list.ScrollToRequested += (s, e) => scrolled.Value = ((ITemplatedItemsListScrollToRequestedEventArgs)e).Item;
                ((IVisualElementController)list).IsPlatformEnabled = true;
            }
            if (list.IsRefreshing)
                sink.Add("(refreshing)");
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (int g = 0; g < items.Count; g++)
                {
                    var group = items.GetGroup(g);
                    Row(list, group.HeaderContent, null, sink, scrolled.Value);
                    for (int i = 0; i < group.Count; i++)
                    {
                        int gi = g, ii = i;
                        var cell = group[i];
                        Row(list, cell, () => list.NotifyRowTapped(gi, ii, cell), sink, scrolled.Value);
                    }
                }
            }
            else
            {
                for (int i = 0; i < items.Count; i++)
                {
                    int ii = i;
                    var cell = items[i];
                    Row(list, cell, () => list.NotifyRowTapped(ii, cell), sink, scrolled.Value);
                }
            }
        }

        /// <summary>
        /// One list row: "- " (or "> " for the row a ScrollTo brought up); the row itself is
        /// numbered only when nothing inside it takes the tap.
        /// </summary>
        static void Row(ListView list, Cell cell, Action tap, List<string> sink, object scrolled)
        {
            var view = (cell as ViewCell)?.View;
            if (view != null && Hidden(view))
                return;
            var parts = new List<string>();
            if (tap != null && (view == null || !Views(view).Any(v => Tap(v) != null)))
                parts.Add(Number(tap));
            if (cell is TextCell textCell)
                parts.Add((textCell.Text + " " + textCell.Detail).Trim());
            if (view != null)
                Walk(view, parts, true);
            var mark = tap == null ? "# " : scrolled != null && Equals(cell.BindingContext, scrolled) ? "> " : "- ";
            sink.Add(mark + string.Join("  ", parts));
        }

        static string Number(Action tap)
        {
            taps.Add(tap);
            return $"[{taps.Count}]";
        }

        /// <summary>
        /// What a tap on the element does on Android, or null when it takes no tap: a button
        /// clicks; a touchable view (ITouchableView) gets down, click, up as its renderer gives
        /// them; a view with tap gestures sends them (unless its content takes the tap).
        /// </summary>
        static Action Tap(Element element)
        {
            if (element is Button button)
                return button.IsEnabled ? button.SendClicked : (Action)null;
            var type = element.GetType();
            if (type.GetInterface("ITouchableView") != null)
            {
                var command = type.GetProperty("Command")?.GetValue(element);
                var touchable = type.GetProperty("IsTouchable")?.GetValue(element) as bool? ?? true;
                if (command == null || !touchable)
                    return null;
                dynamic touch = element;
                return () =>
                {
                    touch.FireOnTouchDown();
                    touch.FireOnClick();
                    touch.FireOnTouchUp();
                };
            }
            if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                if (element is ContentView content && content.Content != null && Tap(content.Content) != null)
                    return null;
                return () =>
                {
                    // Every tap recognizer gets one tap whatever its NumberOfTapsRequired. On
                    // Android a single tap fires only the recognizers that need one tap.
                    foreach (var gesture in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        gesture.SendTapped(view);
                };
            }
            return null;
        }

        static string Describe(Element element)
        {
            switch (element)
            {
                case Label label:
                    return label.Text ?? label.FormattedText?.ToString();
                case Button button:
                    return string.IsNullOrEmpty(button.Text) ? Image(button.ImageSource) : button.Text;
                case Xamarin.Forms.Image image:
                    return Image(image.Source);
                case ProgressBar progress:
                    return $"progress {progress.Progress * 100:F0}%";
                case ActivityIndicator indicator:
                    return indicator.IsRunning ? "(busy)" : null;
                case SearchBar search:
                    return search.HeightRequest != 0 || !string.IsNullOrEmpty(search.Text) ? $"search: \"{search.Text}\"" : null;
                case Entry entry:
                    return $"entry: \"{entry.Text}\"";
                case WebView web:
                    return web.Source is UrlWebViewSource url ? "web: " + url.Url : null;
                default:
                    return null;
            }
        }

        static string Image(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return string.IsNullOrEmpty(file.File) ? null : "img:" + file.File;
                case UriImageSource uri:
                    return "img:" + uri.Uri;
                case null:
                    return null;
                default:
                    return "img:(embedded)";
            }
        }
    }
}
