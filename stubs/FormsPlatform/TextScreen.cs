// Stand-in for the phone's screen: draws the page on top as text, numbers what can be touched,
// and takes typed taps. Alerts wait here for the user's answer; toasts are shown as they come.
using System.Globalization;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PelbeLia.FormsPlatform
{
    public class TextScreen
    {
        static readonly object Subscriber = new object();

        /// <summary>The screen of the running app: alerts and toasts go to it.</summary>
        public static TextScreen Current { get; private set; }

        readonly Application _app;
        readonly List<AlertArguments> _alerts = new List<AlertArguments>();
        readonly List<string> _toasts = new List<string>();
        readonly ConditionalWeakTable<ListView, HashSet<object>> _appeared = new ConditionalWeakTable<ListView, HashSet<object>>();
        readonly HashSet<Picker> _pickers = new HashSet<Picker>();
        List<object> _actions = new List<object>();
        Picker _openPicker;
        TextWriter _out;

        static TextScreen()
        {
            // Page.DisplayAlert sends this message and awaits the result carried in its arguments.
            // Instead of a dialog, the alert is queued and drawn oldest first, and its task
            // completes only when one of its choices is tapped.
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, args) => Current?.Alert(args));
        }

        public TextScreen(Application app)
        {
            _app = app;
            Current = this;
        }

        public IReadOnlyList<string> Toasts
        {
            get { lock (_toasts) return _toasts.ToList(); }
        }

        public void ShowToast(string message)
        {
            lock (_toasts)
                _toasts.Add(message);
            _out?.WriteLine("» " + message);
        }

        void Alert(AlertArguments args)
        {
            lock (_alerts)
                _alerts.Add(args);
            _out?.WriteLine("** " + args.Message + " (Enter để xem)");
        }

        /// <summary>Reads typed commands until quit or the end of the input.</summary>
        public void Run(TextReader input, TextWriter output)
        {
            _out = output;
            do
            {
                output.Write(Render());
                output.Write("> ");
            }
            while (Execute(input.ReadLine()));
        }

        public Page TopPage()
        {
            var main = _app.MainPage;
            var modal = main.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
                return modal;
            return main is NavigationPage navigation ? navigation.CurrentPage : main;
        }

        /// <summary>
        /// Draws the screen on the main thread. Loads that come back may change the lists between
        /// two drawings, so it draws again until two drawings agree.
        /// </summary>
        public string Render()
        {
            string previous = null;
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    string screen = null;
                    MainThread.Run(() => screen = RenderOnce());
                    if (screen == previous || attempt >= 10)
                        return screen;
                    previous = screen;
                }
                catch (Exception) when (attempt < 10)
                {
                }
                Thread.Sleep(20);
            }
        }

        string RenderOnce()
        {
            var lines = new List<string>();
            var actions = new List<object>();
            int Number(object target)
            {
                actions.Add(target);
                return actions.Count;
            }

            var main = _app.MainPage;
            var pages = new[] { main }.Concat(main.Navigation.NavigationStack).Concat(main.Navigation.ModalStack);
            foreach (var page in pages)
                ((IVisualElementController)page).IsPlatformEnabled = true;

            AlertArguments alert;
            lock (_alerts)
                alert = _alerts.FirstOrDefault();
            if (alert != null)
            {
                lines.Add("== " + (string.IsNullOrEmpty(alert.Title) ? "Thông báo" : alert.Title));
                lines.Add(alert.Message);
                if (alert.Accept != null)
                    lines.Add($"[{Number(new AlertChoice(alert, true))}] {alert.Accept}");
                lines.Add($"[{Number(new AlertChoice(alert, false))}] {alert.Cancel}");
            }
            else if (_openPicker != null && PageOf(_openPicker) == TopPage())
            {
                // An open picker covers the page, as its dialog does on a phone.
                lines.Add("== " + _openPicker.Title);
                for (var i = 0; i < _openPicker.Items.Count; i++)
                    lines.Add($"[{Number(new PickerChoice(_openPicker, i))}] {_openPicker.Items[i]}");
            }
            else
            {
                _openPicker = null;
                var top = TopPage();
                lines.Add("== " + top.Title);
                foreach (var item in top.ToolbarItems)
                    lines.Add($"[{Number(item)}] (menu) {item.Text ?? (item.IconImageSource as FileImageSource)?.File}");
                if (top is ContentPage content && content.Content != null)
                    Walk(content.Content, lines, Number, false);
            }
            _actions = actions;
            return string.Join(Environment.NewLine, lines) + Environment.NewLine;
        }

        static Page PageOf(Element element)
        {
            while (element != null && !(element is Page))
                element = element.Parent;
            return (Page)element;
        }

        void Walk(Element element, List<string> lines, Func<object, int> number, bool inRow)
        {
            // Picker.Focus raises FocusChangeRequested and returns args.Result. Setting it true
            // and opening the picker on this screen stands in for the dialog a phone renderer
            // shows. _pickers makes sure each picker is hooked only once.
            if (element is Picker picker && _pickers.Add(picker))
                picker.FocusChangeRequested += (sender, args) =>
                {
                    _openPicker = picker;
                    args.Result = true;
                };
            if (element is VisualElement visual && !visual.IsVisible)
                return;

            switch (element)
            {
                case Label label:
                    var text = label.Text ?? label.FormattedText?.ToString();
                    if (!string.IsNullOrEmpty(text))
                        lines.Add(text);
                    return;
                case SearchBar search:
                    lines.Add($"[{number(search)}] (tìm) {search.Placeholder}: {search.Text}");
                    return;
                case Entry entry:
                    var shown = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                    lines.Add($"[{number(entry)}] {entry.Placeholder}: {shown}");
                    return;
                case Editor editor:
                    lines.Add($"[{number(editor)}] {editor.Placeholder}: {editor.Text}");
                    return;
                case Button button:
                    lines.Add($"[{number(button)}] <{button.Text ?? (button.ImageSource as FileImageSource)?.File}>");
                    return;
                case Switch toggle:
                    lines.Add($"[{number(toggle)}] (công tắc) {(toggle.IsToggled ? "bật" : "tắt")}");
                    return;
                case Picker choice:
                    var selected = choice.SelectedIndex >= 0 && choice.SelectedIndex < choice.Items.Count ? choice.Items[choice.SelectedIndex] : "";
                    lines.Add($"[{number(choice)}] {choice.Title}: {selected}");
                    return;
                case DatePicker date:
                    lines.Add($"[{number(date)}] (ngày) {date.Date.ToString(date.Format)}");
                    return;
                case ActivityIndicator activity:
                    if (activity.IsRunning)
                        lines.Add("(đang tải...)");
                    return;
                case Image image:
                    if (image.Source is FileImageSource file)
                        lines.Add(file.File);
                    else if (!inRow && image.Source is StreamImageSource)
                        lines.Add("[ảnh]");
                    return;
                case ListView list:
                    WalkList(list, lines, number);
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Walk(child, lines, number, inRow);
        }

        void WalkList(ListView list, List<string> lines, Func<object, int> number)
        {
            var rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            lines.Add($"[{number(list)}] (danh sách, {rows.Count} dòng)");
            if (list.Header is View header)
                Walk(header, lines, number, false);
            var appeared = _appeared.GetOrCreateValue(list);
            var newRows = new List<Cell>();
            for (var i = 0; i < rows.Count; i++)
            {
                var cell = rows[i];
                var row = $"[{number(new Row(list, i, cell))}] ";
                var parts = new List<string>();
                if (cell is ViewCell viewCell)
                    Walk(viewCell.View, parts, number, true);
                lines.Add(row + string.Join(" | ", parts));
                if (appeared.Add(cell.BindingContext))
                    newRows.Add(cell);
            }
            // Rows drawn for the first time appear, as on a phone scrolled down to them.
            foreach (var cell in newRows)
                list.SendCellAppearing(cell);
        }

        /// <summary>
        /// A number taps; a number and text types, sets a date (dd-MM-yyyy) or picks an item;
        /// "refresh N" pulls list N down; "clear N" empties an entry, editor or search bar; "back" closes an
        /// open picker, else the top page; "quit" saves and ends.
        /// </summary>
        public bool Execute(string line)
        {
            line = line?.Trim() ?? "quit";
            if (line == "quit")
            {
                _app.SavePropertiesAsync().Wait();
                return false;
            }
            if (line == "back")
            {
                MainThread.Run(Back);
                return true;
            }
            var words = line.Split(' ', 2);
            var refresh = words[0] == "refresh" && words.Length == 2;
            var clear = words[0] == "clear" && words.Length == 2;
            if (refresh || clear)
                words = words[1].Trim().Split(' ', 2);
            if (!int.TryParse(words[0], out var n) || n < 1 || n > _actions.Count)
                return true;
            var target = _actions[n - 1];
            MainThread.Run(() =>
            {
                if (refresh)
                    (target as ListView)?.BeginRefresh();
                else if (clear)
                {
                    if (target is InputView input)
                        input.Text = "";
                }
                else if (words.Length == 1)
                    Tap(target);
                else
                    Type(target, words[1].Trim());
            });
            return true;
        }

        void Back()
        {
            var navigation = _app.MainPage.Navigation;
            if (_openPicker != null)
                _openPicker = null;
            else if (navigation.ModalStack.Count > 0)
                navigation.PopModalAsync();
            else if (navigation.NavigationStack.Count > 1)
                navigation.PopAsync();
        }

        void Tap(object target)
        {
            switch (target)
            {
                case AlertChoice choice:
                    lock (_alerts)
                        _alerts.Remove(choice.Alert);
                    choice.Alert.SetResult(choice.Accept);
                    break;
                case Button button:
                    ((IButtonController)button).SendClicked();
                    break;
                case ToolbarItem item:
                    ((IMenuItemController)item).Activate();
                    break;
                case Row row:
                    // Raises ItemSelected and ItemTapped, as a touch on a phone row does.
                    row.List.NotifyRowTapped(row.Index, row.Cell);
                    break;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    break;
                case SearchBar search:
                    // A tap presses the search button at once, where a phone would first focus the
                    // bar for typing.
                    search.OnSearchButtonPressed();
                    break;
                case Picker picker:
                    _openPicker = picker;
                    break;
                case PickerChoice choice:
                    choice.Picker.SelectedIndex = choice.Index;
                    _openPicker = null;
                    break;
            }
        }

        void Type(object target, string text)
        {
            switch (target)
            {
                // Typed text replaces the whole value in one step, so TextChanged fires once
                // rather than for each keystroke as on a phone keyboard.
                case InputView input:
                    input.Text = text;
                    break;
                case DatePicker date:
                    date.Date = DateTime.ParseExact(text, "dd-MM-yyyy", CultureInfo.InvariantCulture);
                    break;
                case Picker picker:
                    var index = picker.Items.IndexOf(picker.Items.FirstOrDefault(i => string.Equals(i, text, StringComparison.CurrentCultureIgnoreCase)));
                    if (index < 0 && int.TryParse(text, out var position))
                        index = position - 1;
                    if (index >= 0 && index < picker.Items.Count)
                    {
                        picker.SelectedIndex = index;
                        _openPicker = null;
                    }
                    break;
            }
        }

        class AlertChoice
        {
            public AlertChoice(AlertArguments alert, bool accept)
            {
                Alert = alert;
                Accept = accept;
            }

            public AlertArguments Alert { get; }
            public bool Accept { get; }
        }

        class PickerChoice
        {
            public PickerChoice(Picker picker, int index)
            {
                Picker = picker;
                Index = index;
            }

            public Picker Picker { get; }
            public int Index { get; }
        }

        class Row
        {
            public Row(ListView list, int index, Cell cell)
            {
                List = list;
                Index = index;
                Cell = cell;
            }

            public ListView List { get; }
            public int Index { get; }
            public Cell Cell { get; }
        }
    }
}
