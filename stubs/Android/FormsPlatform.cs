// Stands in for Xamarin.Forms.Platform.Android: Forms.Init, FormsAppCompatActivity, and what the
// platform gives Forms on a device: a main thread with its SynchronizationContext, the
// IPlatformServices (Android, phone), a ticker that finishes animations at once, and the system
// resources.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Sets up Forms for the activity and registers the [assembly: Dependency] implementations
        /// of the activity's assembly (afresh on every start, so each start gets new instances).
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();

            var register = typeof(DependencyService).GetMethods().First(m => m.Name == "Register" && m.GetGenericArguments().Length == 2);
            var implementors = activity.GetType().Assembly.GetCustomAttributesData()
                .Where(a => a.AttributeType == typeof(DependencyAttribute))
                .Select(a => (Type)a.ConstructorArguments[0].Value);
            foreach (var implementor in implementors)
            {
                foreach (var service in implementor.GetInterfaces())
                {
                    register.MakeGenericMethod(service, implementor).Invoke(null, null);
                }
            }
            IsInitialized = true;
        }
    }

    sealed class AndroidDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => AndroidDevice.ScreenSize;
        public override Size ScaledScreenSize => AndroidDevice.ScreenSize;
        /// <summary>
        /// Fixed at 1, so pixel and scaled sizes are the same. On Android this factor is the
        /// display density.
        /// </summary>
        public override double ScalingFactor => 1;
    }

    sealed class SystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// This gives an empty dictionary, so the Device.Styles keys resolve to nothing. The
        /// Android provider fills them from the theme's text appearances.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>
    /// The ticker of a device whose animations are off: every animation ends at once.
    /// </summary>
    sealed class NoAnimationTicker : Ticker
    {
        /// <summary>
        /// Reports system animations as off, so Forms ends each animation at once. The Android
        /// ticker instead reports whether the device's animator duration scale is above zero.
        /// </summary>
        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
        }

        protected override void DisableTimer()
        {
        }
    }

    sealed class AndroidPlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();

        public bool IsInvokeRequired => !MainLooper.Instance.IsCurrent;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light, where Android reads the night mode from the device's configuration.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => MainLooper.Instance.Post(_ => action(), null);

        public Ticker CreateTicker() => new NoAnimationTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Medium: return 18;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new FormsStore();

        public void OpenUriAction(Uri uri) => Forms.Context.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString())));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => AndroidDevice.Print("(the app quit)");

        /// <summary>
        /// Every native view measures 0 by 0, where Android measures the renderer's native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));
    }

    /// <summary>
    /// The store Forms keeps its own files in (its image cache): a folder in the temp folder.
    /// </summary>
    sealed class FormsStore : IIsolatedStorageFile
    {
        static readonly string root = Path.Combine(Path.GetTempPath(), "bradenor-forms-store");

        static string Full(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    /// <summary>
    /// The main (UI) thread: runs posted work one item at a time with itself as the
    /// SynchronizationContext, so awaits resume on it. An exception that escapes an item is the
    /// app's crash: it is printed and kept in AndroidDevice.Crashes, and the thread goes on.
    /// </summary>
    sealed class MainLooper : SynchronizationContext
    {
        public static readonly MainLooper Instance = new MainLooper();

        readonly object gate = new object();
        readonly Queue<(SendOrPostCallback, object)> queue = new Queue<(SendOrPostCallback, object)>();
        readonly Thread thread;
        readonly Stopwatch clock = Stopwatch.StartNew();
        bool busy;
        long lastWork;

        /// <summary>
        /// Runs on the main thread after each item (the screen marks the pages shown).
        /// </summary>
        public Action AfterWork;

        MainLooper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (gate)
            {
                queue.Enqueue((d, state));
                Monitor.Pulse(gate);
            }
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }
        }

        /// <summary>
        /// True when nothing is queued or running and nothing ran for the quiet time.
        /// </summary>
        public bool IsIdle(int quietMs)
        {
            lock (gate)
            {
                return queue.Count == 0 && !busy && clock.ElapsedMilliseconds - lastWork >= quietMs;
            }
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                (SendOrPostCallback callback, object state) item;
                lock (gate)
                {
                    while (queue.Count == 0)
                        Monitor.Wait(gate);
                    item = queue.Dequeue();
                    busy = true;
                }
                Run(() => item.callback(item.state));
                Run(AfterWork);
                lock (gate)
                {
                    busy = false;
                    lastWork = clock.ElapsedMilliseconds;
                }
            }
        }

        static void Run(Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                // On Android an uncaught exception on the main thread ends the process. Here it is
                // only recorded, and the loop goes on to the next item.
                AndroidDevice.Crash(e);
            }
        }
    }

    /// <summary>
    /// Counts the HTTP requests in flight, so the screen waits for the answers before printing.
    /// </summary>
    sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        public static readonly HttpWatch Instance = new HttpWatch();
        int inFlight;

        HttpWatch()
        {
            DiagnosticListener.AllListeners.Subscribe(this);
        }

        public int InFlight => Volatile.Read(ref inFlight);

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                Interlocked.Increment(ref inFlight);
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                Interlocked.Decrement(ref inFlight);
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;

        protected void LoadApplication(Application application)
        {
            this.application = application;
            // This only records the application as current. The Forms activity also sets its
            // content to the main page's renderers.
            Application.SetCurrentApplication(application);
        }

        /// <summary>
        /// Only start is forwarded here. The Forms activity also sends the application's sleep and
        /// resume from OnPause and OnResume, which this class never does.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            application?.SendStart();
        }
    }
}
