// The phone stand-in (stubs/Host, see README): it does the Android head's part, which can't be
// built here. It starts App on one UI thread, gives every page it shows a platform so that alerts
// and Appearing reach it, implements classes.Exit, and carries out the user's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using galtenia;
using galtenia.classes;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    public class Phone : IDisposable
    {
        public const string Commands = "commands: type N TEXT | tap N | pick N I | toolbar I | back | yes | no | show | quit";

        readonly UiThread ui;
        readonly List<AlertArguments> alerts = new List<AlertArguments>();
        Application app;
        Page shown;
        VisualElement focused;

        public Phone()
        {
            ui = new UiThread(Render);
            Device.PlatformServices = new PlatformServices(ui);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.RegisterSingleton<Exit>(new PhoneExit(this));
            // Alerts are queued here for the yes and no commands, where the Android platform would
            // show each one as a dialog.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => { lock (alerts) alerts.Add(alert); });
            ui.Post(_ => app = new App(), null);
            WaitIdle();
        }

        /// <summary>Set once the app has closed itself through Exit, or the back button left it.</summary>
        public bool Closed { get; private set; }

        /// <summary>The page on the screen: the top modal page, else the navigation page's current page.</summary>
        public Page Shown => ui.Invoke(() => shown);

        /// <summary>The alert that waits for an answer, or null.</summary>
        public AlertArguments Alert
        {
            get { lock (alerts) return alerts.FirstOrDefault(); }
        }

        /// <summary>The numbered elements of the shown page, element N at index N - 1.</summary>
        public List<View> Elements => ui.Invoke(() => Numbered(shown).ToList());

        /// <summary>Carries out one command, waits until the app is idle and gives the screen.</summary>
        public string Do(string command)
        {
            string[] words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string verb = words.Length > 0 ? words[0] : "";
            string reply;
            if ((verb == "yes" || verb == "no") && words.Length == 1)
            {
                reply = Answer(verb == "yes");
            }
            else if (verb == "back" && words.Length == 1)
            {
                reply = ui.Invoke(Back);
            }
            else if (verb == "toolbar" && words.Length == 2 && int.TryParse(words[1], out int item))
            {
                reply = ui.Invoke(() => Toolbar(item));
            }
            else if (verb == "show" && words.Length == 1)
            {
                reply = null;
            }
            else if (words.Length >= 2 && int.TryParse(words[1], out int number) && (verb == "tap" && words.Length == 2 || verb == "type" || verb == "pick" && words.Length == 3))
            {
                reply = ui.Invoke(() => Act(verb, number, words.Length == 3 ? words[2] : ""));
            }
            else
            {
                return Commands;
            }
            WaitIdle();
            return reply == null ? Screen() : reply + Environment.NewLine + Screen();
        }

        public string Screen() => ui.Invoke(Draw);

        void WaitIdle()
        {
            ui.WaitIdle(() => Alert != null);
            if (ui.Failure != null)
            {
                ExceptionDispatchInfo.Capture(ui.Failure).Throw();
            }
        }

        string Answer(bool yes)
        {
            AlertArguments alert;
            lock (alerts)
            {
                alert = alerts.FirstOrDefault();
                alerts.Remove(alert);
            }
            if (alert == null)
            {
                return "no alert waits for an answer";
            }
            // A one-button alert has only its cancel button, so it answers false either way.
            ui.Invoke(() => alert.SetResult(yes && alert.Accept != null));
            return null;
        }

        string Back()
        {
            Page modal = app.MainPage.Navigation.ModalStack.LastOrDefault();
            if ((modal ?? app.MainPage).SendBackButtonPressed())
            {
                return null;
            }
            if (modal != null)
            {
                app.MainPage.Navigation.PopModalAsync();
                return null;
            }
            // Android finishes the activity when the app leaves the back button to it.
            Closed = true;
            return null;
        }

        string Toolbar(int number)
        {
            if (number < 1 || number > shown.ToolbarItems.Count)
            {
                return $"no toolbar item {number}";
            }
            ToolbarItem item = shown.ToolbarItems[number - 1];
            if (!item.IsEnabled)
            {
                return $"toolbar item {number} is disabled";
            }
            ((IMenuItemController)item).Activate();
            return null;
        }

        string Act(string verb, int number, string text)
        {
            List<View> elements = Numbered(shown).ToList();
            if (number < 1 || number > elements.Count)
            {
                return $"no element {number}";
            }
            View element = elements[number - 1];
            if (!element.IsEnabled)
            {
                return $"element {number} is disabled";
            }
            switch (element)
            {
                case Entry entry when verb == "type":
                    // The whole text arrives in one change, so TextChanged fires once, where on
                    // Android the entry's Text follows each keystroke.
                    Focus(entry);
                    entry.Text = text;
                    return null;
                // The index is set at once, without the dialog that a picker opens on Android.
                case Picker picker when verb == "pick" && int.TryParse(text, out int choice) && choice >= 1 && choice <= picker.Items.Count:
                    picker.SelectedIndex = choice - 1;
                    return null;
                case Button button when verb == "tap":
                    ((IButtonController)button).SendClicked();
                    return null;
                case ImageButton imageButton when verb == "tap":
                    ((IButtonController)imageButton).SendClicked();
                    return null;
                case CheckBox checkBox when verb == "tap":
                    checkBox.IsChecked = !checkBox.IsChecked;
                    return null;
                case Switch toggle when verb == "tap":
                    toggle.IsToggled = !toggle.IsToggled;
                    return null;
                default:
                    return $"can't {verb} element {number} that way";
            }
        }

        /// <summary>Moves the keyboard's focus, as touching an entry does.</summary>
        void Focus(VisualElement element)
        {
            if (focused == element)
            {
                return;
            }
            focused?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            focused = element;
            element?.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
        }

        /// <summary>
        /// Runs after each piece of UI work, as the platform's renderers would: every page in the
        /// app gets its platform, and the page on the screen gets Appearing.
        /// </summary>
        void Render()
        {
            if (app?.MainPage == null)
            {
                return;
            }
            var pages = new List<Page> { app.MainPage };
            pages.AddRange(app.MainPage.Navigation.NavigationStack);
            pages.AddRange(app.MainPage.Navigation.ModalStack);
            foreach (Page page in pages)
            {
                ((IVisualElementController)page).IsPlatformEnabled = true;
            }
            Page top = app.MainPage.Navigation.ModalStack.LastOrDefault()
                ?? (app.MainPage as NavigationPage)?.CurrentPage ?? app.MainPage;
            if (top != shown)
            {
                Focus(null);
                shown?.SendDisappearing();
                shown = top;
                shown.SendAppearing();
            }
        }

        static IEnumerable<View> Numbered(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                yield break;
            }
            if (element is Label || element is Entry || element is Button || element is ImageButton
                || element is CheckBox || element is Switch || element is Picker || element is Xamarin.Forms.Maps.Map)
            {
                yield return (View)element;
            }
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                foreach (View view in Numbered(child))
                {
                    yield return view;
                }
            }
        }

        string Draw()
        {
            var screen = new StringBuilder();
            screen.Append($"[{shown.GetType().Name}]");
            if (!string.IsNullOrEmpty(shown.Title))
            {
                screen.Append($" {shown.Title}");
            }
            if (shown.FlowDirection == FlowDirection.RightToLeft)
            {
                screen.Append(" (right-to-left)");
            }
            screen.AppendLine();
            if (shown.ToolbarItems.Count > 0)
            {
                screen.AppendLine("toolbar: " + string.Join("  ", shown.ToolbarItems.Select((item, i) => $"{i + 1}) {item.Text}")));
            }
            int number = 0;
            foreach (View element in Numbered(shown))
            {
                screen.AppendLine($"{++number}. {Describe(element)}{(element.IsEnabled ? "" : " (disabled)")}");
            }
            AlertArguments alert = Alert;
            if (alert != null)
            {
                screen.AppendLine($"alert: {alert.Message}  [{(alert.Accept == null ? alert.Cancel : $"yes: {alert.Accept}  no: {alert.Cancel}")}]");
            }
            return screen.ToString().TrimEnd();
        }

        static string Describe(View element)
        {
            switch (element)
            {
                case Label label:
                    return $"Label \"{label.Text}\"";
                case Entry entry:
                    string text = entry.IsPassword ? new string('*', (entry.Text ?? "").Length) : entry.Text;
                    return $"Entry ({entry.Placeholder}) \"{text}\"";
                case Button button:
                    return $"Button \"{button.Text}\"";
                case ImageButton imageButton:
                    return $"ImageButton {(imageButton.Source as FileImageSource)?.File}";
                case CheckBox checkBox:
                    return $"CheckBox [{(checkBox.IsChecked ? "x" : " ")}]";
                case Switch toggle:
                    return $"Switch {(toggle.IsToggled ? "on" : "off")}";
                case Picker picker:
                    string items = string.Join("  ", picker.Items.Select((item, i) => $"{i + 1}) {item}"));
                    return $"Picker ({picker.Title}) {items}  chosen: {(picker.SelectedIndex < 0 ? "none" : picker.Items[picker.SelectedIndex])}";
                default:
                    return DescribeMap((CustomMap)element);
            }
        }

        static string DescribeMap(CustomMap map)
        {
            var text = new StringBuilder("Map");
            if (map.VisibleRegion != null)
            {
                text.Append(FormattableString.Invariant($" at {map.VisibleRegion.Center.Latitude},{map.VisibleRegion.Center.Longitude} ({map.VisibleRegion.Radius.Meters:0} m)"));
            }
            foreach (Xamarin.Forms.Maps.Pin pin in map.Pins)
            {
                text.Append(FormattableString.Invariant($"\n     pin \"{pin.Label}\" at {pin.Position.Latitude},{pin.Position.Longitude}"));
            }
            foreach (CustomCircle circle in map.Circle)
            {
                text.Append(FormattableString.Invariant($"\n     circle at {circle.Position.Latitude},{circle.Position.Longitude} radius {circle.Radius}"));
            }
            return text.ToString();
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            ui.Stop();
        }

        /// <summary>The Android head's Exit: here closing the app ends the phone's session.</summary>
        class PhoneExit : Exit
        {
            readonly Phone phone;

            public PhoneExit(Phone phone)
            {
                this.phone = phone;
            }

            public void closeapp()
            {
                phone.Closed = true;
            }
        }
    }
}
