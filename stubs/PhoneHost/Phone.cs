// The stand-in phone: starts a Xamarin.Forms app on its platform, keeps its pages' life cycle and alerts, and runs the user's commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    public sealed partial class Phone : IDisposable
    {
        static Phone current;
        readonly MainLoop loop;
        readonly Modals modals = new Modals();
        readonly List<object> alerts = new List<object>(); // AlertArguments or ActionSheetArguments, the last on top
        readonly List<string> notes = new List<string>();
        List<Page> shown = new List<Page>();

        Phone()
        {
            loop = new MainLoop(e => { Console.Error.WriteLine("[phone] " + e); Note("error: " + e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message); }, Sync);
        }

        public Application App { get; private set; }
        public bool IsOn { get; private set; } = true;

        /// <summary>Turns the phone on with a fresh app made on its main loop; a phone started before is turned off.</summary>
        public static Phone Start(Func<Application> createApp)
        {
            current?.Dispose();
            var phone = current = new Phone();
            HttpWatch.Start();
            // The phone's locale: Mexico's Spanish, as the app's users have it (amounts in pesos, "$").
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.GetCultureInfo("es-MX");
            phone.loop.Invoke(() =>
            {
                Device.PlatformServices = new Services(phone.loop, phone.Note);
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                MessagingCenter.Subscribe<Page, AlertArguments>(phone, Page.AlertSignalName, (page, alert) => phone.alerts.Add(alert));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(phone, Page.ActionSheetSignalName, (page, sheet) => phone.alerts.Add(sheet));
                var app = phone.App = createApp();
                app.NavigationProxy.Inner = phone.modals;
                app.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) phone.modals.Stack.Clear(); };
                phone.Sync();
                app.SendStart();
                return 0;
            });
            phone.Show();
            return phone;
        }

        /// <summary>The last screen shown; its numbers are those that commands name.</summary>
        public string Screen { get; private set; }

        /// <summary>The screen, once the app is idle.</summary>
        public string Show()
        {
            var busy = WaitIdle() ? "" : "(still busy)\n";
            return Screen = busy + loop.Invoke(Render);
        }

        /// <summary>Runs one command line and answers the screen after it, led by an error line if it failed.</summary>
        public string Run(string command)
        {
            if (command.Trim() == "quit")
            {
                Dispose();
                return "";
            }
            string error;
            try { error = loop.Invoke(() => Do(command.Trim())); }
            catch (Exception e)
            {
                Console.Error.WriteLine("[phone] " + e);
                error = "error: " + e.GetBaseException().Message;
            }
            return (error == null ? "" : error + "\n") + Show();
        }

        /// <summary>Waits until the main queue is empty and no HTTP request is in flight for a short quiet time.</summary>
        public bool WaitIdle(int timeoutMs = 15000, int quietMs = 250)
        {
            var total = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            long seen = -1;
            while (total.ElapsedMilliseconds < timeoutMs)
            {
                var activity = loop.Activity + HttpWatch.Activity;
                if (loop.Busy || HttpWatch.InFlight > 0 || activity != seen)
                {
                    seen = activity;
                    quiet.Restart();
                }
                else if (quiet.ElapsedMilliseconds >= quietMs)
                {
                    return true;
                }
                Thread.Sleep(5);
            }
            return false;
        }

        public void Dispose()
        {
            if (!IsOn) return;
            IsOn = false;
            // The old app's subscriptions would answer the next app's messages.
            loop.Invoke(() => typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null));
            loop.Stop();
            if (current == this) current = null;
        }

        void Note(string text) { lock (notes) notes.Add(text); }

        Page Top => modals.Stack.LastOrDefault() ?? App?.MainPage;

        static Page Inner(Page page) => page switch
        {
            NavigationPage navigation => navigation.CurrentPage,
            MultiPage<Page> tabs => tabs.CurrentPage,
            FlyoutPage flyout => flyout.IsPresented ? flyout.Flyout : flyout.Detail,
            _ => null,
        };

        /// <summary>After each step of the main loop: the pages now on screen appear, those gone disappear.</summary>
        void Sync()
        {
            for (var round = 0; round < 10; round++) // until appearing pages navigate no more
            {
                var chain = new List<Page>();
                for (var page = Top; page != null; page = Inner(page)) chain.Add(page);
                if (round > 0 && chain.SequenceEqual(shown)) return;
                foreach (var page in Enumerable.Reverse(shown).Where(p => !chain.Contains(p))) page.SendDisappearing();
                shown = chain;
                foreach (var page in chain)
                {
                    page.IsPlatformEnabled = true;
                    page.SendAppearing();
                }
            }
        }

        string Do(string line)
        {
            var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var command = words.FirstOrDefault() ?? "";
            int Number(int i) => words.Length > i && int.TryParse(words[i], out var n) ? n : -1;
            Item item = Number(1) is var n && n >= 1 && n <= items.Count ? items[n - 1] : null;
            if (alerts.Count > 0 && !new[] { "show", "ok", "cancel", "choose", "back" }.Contains(command)) return "answer the alert first (ok, cancel, choose K)";
            switch (command)
            {
                case "show":
                    return null;
                case "ok" or "cancel" or "choose":
                    return Answer(command, Number(1));
                case "back":
                    if (alerts.Count > 0) return Answer("cancel", 0);
                    // The back button closes an open pop-up first (StaysOpen only keeps it open on a tap outside).
                    if (items.LastOrDefault(i => i.Kind == "popup")?.Target is SfPopupLayout popup)
                    {
                        popup.IsOpen = false;
                        return null;
                    }
                    var top = modals.Stack.LastOrDefault();
                    if (top != null && !top.SendBackButtonPressed()) modals.Stack.Remove(top);
                    // On Android an unhandled back press closes the activity; here the app keeps
                    // running and only this message says so.
                    if (top == null && App.MainPage?.SendBackButtonPressed() != true) return "nothing to go back to: the app would close";
                    return null;
            }
            if (!new[] { "tap", "type", "pick", "check", "sign", "more", "date", "slide" }.Contains(command)) return $"unknown command: {line}";
            if (item == null) return $"no element [{(words.Length > 1 ? words[1] : "")}] on the screen";
            switch (command, item.Target)
            {
                case ("tap", Button button) when button.IsEnabled:
                    ((IButtonController)button).SendClicked();
                    return null;
                case ("tap" or "check", CheckBox box) when box.IsEnabled:
                    box.IsChecked = !box.IsChecked;
                    return null;
                case ("tap", View list) when item.Kind == "item":
                    ((dynamic)list).TapItem(item.Index);
                    return null;
                case ("tap", Page tab):
                    ((MultiPage<Page>)tab.Parent).CurrentPage = tab;
                    return null;
                case ("tap", Span span):
                    foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) tap.SendTapped(null);
                    return null;
                case ("tap", View view) when item.Kind == "tap":
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) tap.SendTapped(view);
                    return null;
                case ("type", InputView input) when input.IsEnabled && !input.IsReadOnly:
                    var text = words.Length > 2 ? words[2] : "";
                    var controller = (IElementController)input;
                    // A real keyboard changes Text one key at a time; here the whole text, cut to
                    // MaxLength, is set in one change between gaining and losing focus.
                    controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                    controller.SetValueFromRenderer(InputView.TextProperty, text.Length > input.MaxLength ? text.Substring(0, input.MaxLength) : text);
                    controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
                    return null;
                case ("pick", SfComboBox combo):
                    var k = Number(2);
                    if (k < 1 || k > combo.ItemTexts.Count) return $"no item {k} in [{words[1]}]";
                    combo.Select(k - 1);
                    return null;
                case ("date", DatePicker picker) when picker.IsEnabled && DateTime.TryParse(words.Length > 2 ? words[2] : "", out var date):
                    picker.Date = date;
                    return null;
                case ("slide", Syncfusion.SfRangeSlider.XForms.SfRangeSlider slider) when slider.IsEnabled && double.TryParse(words.Length > 2 ? words[2] : "", NumberStyles.Float, CultureInfo.InvariantCulture, out var value):
                    slider.Value = value;
                    return null;
                case ("more", SfListView list):
                    list.LoadMore();
                    return null;
                case ("sign", View pad) when pad.GetType().GetMethod("Sign", Type.EmptyTypes) is MethodInfo sign:
                    sign.Invoke(pad, null);
                    return null;
                default:
                    return $"cannot {command} [{words[1]}]";
            }
        }

        string Answer(string command, int choice)
        {
            var alert = alerts.LastOrDefault();
            if (alert == null) return "no alert to answer";
            var choices = Choices(alert);
            if (command == "choose" && (choice < 1 || choice > choices.Count)) return $"no choice {choice}";
            if (command == "ok" && alert is ActionSheetArguments) return "choose one of the options";
            alerts.Remove(alert);
            if (alert is AlertArguments a)
            {
                a.SetResult(a.Accept != null && (command == "choose" ? choice == 1 : command == "ok"));
            }
            else if (alert is ActionSheetArguments sheet)
            {
                sheet.SetResult(command == "choose" ? choices[choice - 1] : sheet.Cancel);
            }
            return null;
        }

        static List<string> Choices(object alert) => alert is AlertArguments a
            ? new[] { a.Accept, a.Cancel }.Where(c => c != null).ToList()
            : alert is ActionSheetArguments s ? new[] { s.Destruction }.Concat(s.Buttons ?? Enumerable.Empty<string>()).Append(s.Cancel).Where(c => c != null).ToList()
            : new List<string>();
    }
}
