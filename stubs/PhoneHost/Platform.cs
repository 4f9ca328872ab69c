// The stand-in phone's platform: its main loop, Xamarin.Forms' platform services, modal stack and HTTP watch.
using System;
using System.Collections.Concurrent;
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
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    /// <summary>The one UI thread: runs posted actions in order; awaits on it resume on it.</summary>
    sealed class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        volatile bool running;
        long activity;

        public MainLoop(Action<Exception> onError, Action afterEach)
        {
            thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    running = true;
                    try { action(); } catch (Exception e) { onError(e); }
                    try { afterEach(); } catch (Exception e) { onError(e); }
                    running = false;
                    Interlocked.Increment(ref activity);
                }
            }) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == thread;
        public bool Busy => running || queue.Count > 0;
        public long Activity => Interlocked.Read(ref activity);

        public void Post(Action action)
        {
            try { queue.Add(action); }
            catch (InvalidOperationException) { } // stopped: the phone is off
        }

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });
        public override SynchronizationContext CreateCopy() => this;

        public T Invoke<T>(Func<T> func)
        {
            if (IsMainThread) return func();
            if (queue.IsAddingCompleted) throw new ObjectDisposedException("phone", "The phone is off.");
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() => { try { done.SetResult(func()); } catch (Exception e) { done.SetException(e); } });
            return done.Task.GetAwaiter().GetResult();
        }

        public void Stop() => queue.CompleteAdding();
    }

    sealed class Services : IPlatformServices
    {
        readonly MainLoop loop;
        readonly Action<string> note;

        public Services(MainLoop loop, Action<string> note) { this.loop = loop; this.note = note; }

        public bool IsInvokeRequired => !loop.IsMainThread;
        /// <summary>
        /// The platform is always reported as Android, whatever machine this runs on.
        /// </summary>
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// The theme is always Light, where a device reports the user's setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => loop.Post(action);
        public Ticker CreateTicker() => new InstantTicker();
        // As Forms.Init does, Xamarin.Forms.Xaml is among them: its resource loader reads XAML without a class.
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies().Append(typeof(Xamarin.Forms.Xaml.Extensions).Assembly).Distinct().ToArray();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        /// <summary>
        /// Every name gives Color.Default, where Android's services look up named system colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => new NoStore();
        /// <summary>
        /// The URI is only noted on the next screen; a phone would hand it to another app.
        /// </summary>
        public void OpenUriAction(Uri uri) => note("opened " + uri);
        /// <summary>
        /// Only a note: the app and its main loop keep running, where Android would close the app.
        /// </summary>
        public void QuitApplication() => note("the app quit");
        /// <summary>
        /// Every view measures 100 by 20, whatever it holds or the constraints given; a platform
        /// measures the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));

        /// <summary>
        /// Fixed sizes: the element type and useOldSizes are ignored, though Android's services
        /// take them into account for some sizes.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22, NamedSize.Body => 16,
            NamedSize.Header => 96, NamedSize.Title => 24, NamedSize.Subtitle => 16, NamedSize.Caption => 12, _ => 14,
        };

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => loop.Post(() =>
            {
                if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan); else timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }
    }

    /// <summary>Animations are off on this phone: every animation ends at once.</summary>
    sealed class InstantTicker : Ticker
    {
        public override bool SystemEnabled => false;
        protected override void EnableTimer() => Device.BeginInvokeOnMainThread(SendFinish); // Ticker.Default outlives a phone
        protected override void DisableTimer() { }
    }

    /// <summary>UriImageSource's image cache: always empty, and what is written goes nowhere.</summary>
    sealed class NoStore : IIsolatedStorageFile
    {
        public Task CreateDirectoryAsync(string path) => Task.CompletedTask;
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(true);
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(false);
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(DateTimeOffset.MinValue);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult(Stream.Null);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult(Stream.Null);
    }

    sealed class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary, so Device.Styles keys find nothing here, unlike a platform, which
        /// supplies those styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>The modal stack, as a platform keeps it; pushing without a NavigationPage fails as on Android.</summary>
    sealed class Modals : INavigation
    {
        public readonly List<Page> Stack = new List<Page>();

        public IReadOnlyList<Page> ModalStack => Stack;
        public IReadOnlyList<Page> NavigationStack => new List<Page>();
        public Task PushModalAsync(Page page) => PushModalAsync(page, true);
        public Task PushModalAsync(Page page, bool animated) { Stack.Add(page); return Task.CompletedTask; }
        public Task<Page> PopModalAsync() => PopModalAsync(true);

        public Task<Page> PopModalAsync(bool animated)
        {
            var page = Stack.LastOrDefault();
            if (page != null) Stack.Remove(page);
            return Task.FromResult(page);
        }

        static InvalidOperationException NoNavigationPage() => new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        public void InsertPageBefore(Page page, Page before) => throw NoNavigationPage();
        public Task<Page> PopAsync() => throw NoNavigationPage();
        public Task<Page> PopAsync(bool animated) => throw NoNavigationPage();
        public Task PopToRootAsync() => throw NoNavigationPage();
        public Task PopToRootAsync(bool animated) => throw NoNavigationPage();
        public Task PushAsync(Page page) => throw NoNavigationPage();
        public Task PushAsync(Page page, bool animated) => throw NoNavigationPage();
        public void RemovePage(Page page) => throw NoNavigationPage();
    }

    /// <summary>Counts HTTP requests in flight, from the HTTP handler's diagnostic events.</summary>
    sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static int inFlight;
        static long activity;
        static IDisposable subscription;

        public static int InFlight => Volatile.Read(ref inFlight);
        public static long Activity => Interlocked.Read(ref activity);
        public static void Start() => subscription ??= DiagnosticListener.AllListeners.Subscribe(new HttpWatch());

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener") listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.Request") Interlocked.Increment(ref inFlight);
            else if (e.Key == "System.Net.Http.Response") Interlocked.Decrement(ref inFlight);
            Interlocked.Increment(ref activity);
        }

        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }
}
