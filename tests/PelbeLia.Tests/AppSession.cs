/*
 * Runs the app end to end for the tests. Each AppSession starts the SoapCore back end in-process,
 * writes the starting Properties to a temporary JSON file named by PELBELIA_PROPERTIES, and then
 * starts the terminal front end against a service address. Tests act only through the rendered
 * text: Number finds the bracketed number shown before a label, and Tap and Type send that number
 * to the screen as a command. Every wait polls through Until, so a stuck test fails with a
 * description of what it waited for. Tests run one at a time because the app, its Properties and
 * the environment variables are shared by the whole process.
 */
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using PelbeLia.FormsPlatform;
using PelbeLia.SoapServer;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelbeLia.Tests
{
    /// <summary>
    /// One run of the app as its start joins it, against the back end replacement started
    /// in-process on a free loopback port, with a fresh Properties file. Drives the text screen
    /// as a user does.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        /// <summary>
        /// These are the starting Properties of a signed-in customer. IsUserLoggedIn must be the
        /// bool true; the string "true" leaves the app on LoginPage, as the start test shows.
        /// </summary>
        public static readonly Dictionary<string, object> SignedIn = new Dictionary<string, object> { ["IsUserLoggedIn"] = true, ["UserCode"] = "KH001" };

        readonly WebApplication _server;
        readonly string _propertiesPath = Path.GetTempFileName();

        public AppSession(Dictionary<string, object> properties = null, string startUrl = null, bool storeDataUrl = false)
        {
            // Port 0 lets the operating system pick a free port, so sessions never clash on an
            // address. The log level keeps request logging out of the test output.
            _server = ShopServer.Create(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            _server.StartAsync().Wait();
            Url = _server.Urls.First() + ShopServer.Path;
            // This is the same singleton that ShopService writes to, so tests can check the orders
            // and passwords the app sent through SOAP.
            Data = _server.Services.GetRequiredService<ShopData>();
            // The dictionary is copied so that adding DataUrl never changes the caller's
            // dictionary, which is often the shared SignedIn. A null argument gives an empty
            // Properties file.
            properties = new Dictionary<string, object>(properties ?? new Dictionary<string, object>());
            if (storeDataUrl)
                properties["DataUrl"] = Url;
            File.WriteAllText(_propertiesPath, JsonSerializer.Serialize(properties));
            // The variable is set before Terminal.Program.Start on the next line, so it already
            // names this session's file when the app starts.
            Environment.SetEnvironmentVariable("PELBELIA_PROPERTIES", _propertiesPath);
            // startUrl can differ from the live address. Tests pass an address with no shop server
            // to show that a stored DataUrl wins, or that the data-address page repoints the
            // service.
            Screen = Terminal.Program.Start(startUrl ?? Url);
        }

        public string Url { get; }
        public ShopData Data { get; }
        public TextScreen Screen { get; }
        public Page Top => Screen.TopPage();
        public IDictionary<string, object> Properties => Application.Current.Properties;

        /// <summary>
        /// Polls every 50 ms for up to 15 seconds, and Assert.Fail throws to end the wait. what is
        /// evaluated only on timeout, so its text describes the state at that moment.
        /// </summary>
        public static void Until(Func<bool> condition, Func<string> what)
        {
            var deadline = DateTime.UtcNow.AddSeconds(15);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline)
                    Assert.Fail("timed out waiting for " + what());
                Thread.Sleep(50);
            }
        }

        /// <summary>Draws the screen until it shows the text; returns that drawing.</summary>
        public string WaitFor(string text)
        {
            string screen = null;
            // The closure keeps the last drawing, so the failure message and the return value are
            // the same render that was tested.
            Until(() => (screen = Screen.Render()).Contains(text), () => $"'{text}' on\n{screen}");
            return screen;
        }

        public T WaitPage<T>() where T : Page
        {
            Until(() => Top is T, () => typeof(T).Name + ", on " + Top.GetType().Name);
            return (T)Top;
        }

        public void WaitToast(string message)
        {
            Until(() => Screen.Toasts.Contains(message), () => $"toast '{message}' in [{string.Join(", ", Screen.Toasts)}]");
        }

        /// <summary>Waits for the alert and answers it with the choice named.</summary>
        public void Answer(string message, string choice)
        {
            WaitFor(message);
            Tap(choice);
        }

        public int Number(string text)
        {
            Match match = null;
            WaitFor(text);
            // The text must follow a bracketed number on the same line with no other "[" between
            // them, so the nearest number before the label is taken. For example, in "[4] Mật
            // khẩu: ..." Number("Mật khẩu") gives 4.
            Until(() => (match = Regex.Match(Screen.Render(), @"\[(\d+)\] [^\[\n]*" + Regex.Escape(text))).Success, () => "a numbered '" + text + "'");
            return int.Parse(match.Groups[1].Value);
        }

        public void Tap(string text)
        {
            Screen.Execute(Number(text).ToString());
        }

        public void Type(string field, string value)
        {
            Screen.Execute(Number(field) + " " + value);
        }

        public int Rows()
        {
            // Reads the count from the "(danh sách, N dòng)" line of the current drawing without
            // waiting. If there is no such line, the group is empty and int.Parse throws a
            // FormatException.
            return int.Parse(Regex.Match(Screen.Render(), @"\(danh sách, (\d+) dòng\)").Groups[1].Value);
        }

        /// <summary>Takes the back end down, as a lost network does.</summary>
        public void StopServer()
        {
            _server.StopAsync().Wait();
        }

        public void Dispose()
        {
            _server.StopAsync().Wait();
            File.Delete(_propertiesPath);
            // Some tests set GPS_POSITION and CAMERA_PHOTO. Clearing them makes the next session
            // start with no position and no camera.
            Environment.SetEnvironmentVariable("GPS_POSITION", null);
            Environment.SetEnvironmentVariable("CAMERA_PHOTO", null);
        }
    }
}
