// Stand-in for the phone: the Xamarin.Forms platform services that a phone's renderer gives
// (device, main thread, timers, loaded assemblies, system resources) and the file that keeps
// Application.Properties. PELBELIA_PROPERTIES names that file; unset, it lives under the user's
// local application data folder.
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PelbeLia.FormsPlatform
{
    public static class Platform
    {
        public static void Init()
        {
            Device.PlatformServices = new PlatformServices();
            Device.Info = new TerminalDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, PropertiesFile>();
        }
    }

    class PlatformServices : IPlatformServices
    {
        /// <summary>
        /// Always false here, where on Android it is true on any thread other than the UI thread.
        /// </summary>
        public bool IsInvokeRequired => false;

        /// <summary>
        /// Fixed to Light, where a phone reports the system's light or dark setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        // One screen and one user: work asked for the main thread runs at once, on it.
        public void BeginInvokeOnMainThread(Action action)
        {
            MainThread.Run(action);
        }

        public Ticker CreateTicker()
        {
            return new TimerTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Every native view measures as zero here; a phone measures the rendered control.
            return new SizeRequest(new Size(0, 0));
        }

        /// <summary>
        /// The callback runs on a timer's pool thread, outside MainThread, whereas on a phone
        /// StartTimer calls back on the UI thread.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null, interval, interval);
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            // Throws, where a phone downloads the image from the address.
            throw new NotSupportedException("no network images on the text screen");
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            throw new NotSupportedException("no isolated storage on the text screen");
        }

        public void OpenUriAction(Uri uri)
        {
            throw new NotSupportedException("no browser on the text screen");
        }

        public void QuitApplication()
        {
            Environment.Exit(0);
        }
    }

    /// <summary>
    /// The phone's main thread: UI work runs one piece at a time, under one lock. What an await
    /// on it leaves for later comes back on a pool thread, under the same lock.
    /// </summary>
    public class MainThread : SynchronizationContext
    {
        static readonly object Lock = new object();
        static readonly MainThread Context = new MainThread();

        public static void Run(Action action)
        {
            lock (Lock)
            {
                var previous = Current;
                SetSynchronizationContext(Context);
                try
                {
                    action();
                }
                finally
                {
                    SetSynchronizationContext(previous);
                }
            }
        }

        public override void Post(SendOrPostCallback callback, object state)
        {
            ThreadPool.QueueUserWorkItem(_ => Run(() => callback(state)));
        }

        public override void Send(SendOrPostCallback callback, object state)
        {
            Run(() => callback(state));
        }
    }

    class TimerTicker : Ticker
    {
        Timer _timer;

        protected override void EnableTimer()
        {
            _timer = new Timer(_ => SendSignals(), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    class TerminalDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// A fixed 1080×1920 screen at scale 3, whatever the console's size, where a phone reports
        /// its own screen.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary();
        }
    }

    /// <summary>
    /// Keeps Application.Properties in a JSON file, so that each value keeps its type: a bool
    /// stays a bool, a text a string.
    /// </summary>
    public class PropertiesFile : IDeserializer
    {
        public static string Path => Environment.GetEnvironmentVariable("PELBELIA_PROPERTIES")
            ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PelbeLia", "Properties.json");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = new Dictionary<string, object>();
            if (File.Exists(Path))
            {
                using var document = JsonDocument.Parse(File.ReadAllText(Path));
                foreach (var property in document.RootElement.EnumerateObject())
                    properties[property.Name] = Value(property.Value);
            }
            return Task.FromResult(properties);
        }

        static object Value(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.String: return element.GetString();
                case JsonValueKind.Number: return element.TryGetInt64(out var whole) ? whole : element.GetDouble();
                default: return null;
            }
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path)));
            File.WriteAllText(Path, JsonSerializer.Serialize(properties));
            return Task.CompletedTask;
        }
    }
}
