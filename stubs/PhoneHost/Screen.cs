// The stand-in phone's screen: the page on top, its visible elements as numbered lines of text, and a pending alert.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Syncfusion.ListView.XForms;
using Syncfusion.SfRotator.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    public sealed partial class Phone
    {
        /// <summary>A numbered element of the last screen; Index is a list item's position.</summary>
        sealed class Item
        {
            public string Kind;
            public object Target;
            public int Index = -1;
        }

        List<Item> items = new List<Item>();
        StringBuilder screen;

        string Render()
        {
            items = new List<Item>();
            screen = new StringBuilder();
            var title = Enumerable.Reverse(shown).Select(p => p.Title).FirstOrDefault(t => !string.IsNullOrEmpty(t));
            screen.AppendLine($"== {(string.IsNullOrEmpty(title) ? "" : title + " ")}({shown.LastOrDefault()?.GetType().Name}) ==");
            if (Top != null) ShowPage(Top);
            var alert = alerts.LastOrDefault();
            if (alert is AlertArguments a) screen.AppendLine($"-- alert: {a.Title}").AppendLine($"   {Flat(a.Message)}");
            if (alert is ActionSheetArguments s) screen.AppendLine($"-- choose: {s.Title}");
            var choices = Choices(alert);
            for (var i = 0; i < choices.Count; i++) screen.AppendLine($"   ({i + 1}) {choices[i]}");
            lock (notes)
            {
                foreach (var note in notes) screen.AppendLine("!! " + note);
                notes.Clear();
            }
            return screen.ToString();
        }

        void Add(string kind, object target, string text, int index = -1)
        {
            items.Add(new Item { Kind = kind, Target = target, Index = index });
            screen.AppendLine($"[{items.Count}] {text}");
        }

        void ShowPage(Page page)
        {
            if (page is MultiPage<Page> tabs)
            {
                foreach (var tab in tabs.Children) Add("tab", tab, $"tab: {tab.Title}{(tab == tabs.CurrentPage ? " (current)" : "")}");
            }
            if (Inner(page) is Page inner) ShowPage(inner);
            else foreach (var child in ((IElementController)page).LogicalChildren) Walk(child, false);
        }

        void Walk(Element element, bool inTappable)
        {
            // Only IsVisible hides an element: position, size, scrolling, opacity and overlap are
            // not checked, so everything in the tree is listed, even what a real screen would not
            // show.
            if (element is VisualElement visual && !visual.IsVisible) return;
            if (!inTappable && element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                Add("tap", view, "tap: " + string.Join(" | ", Texts(view)));
                inTappable = true;
            }
            switch (element)
            {
                case Label label:
                    if (!inTappable && TextOf(label) is string text && text.Length > 0) Add("label", label, text);
                    foreach (var span in label.FormattedText?.Spans.Where(p => p.GestureRecognizers.Count > 0) ?? Enumerable.Empty<Span>())
                        Add("tap", span, "tap: " + Flat(span.Text));
                    return;
                case Entry entry:
                    Add("entry", entry, $"entry \"{entry.Placeholder}\": \"{(entry.IsPassword ? new string('•', entry.Text?.Length ?? 0) : entry.Text)}\"");
                    return;
                case Editor editor:
                    Add("editor", editor, $"editor \"{editor.Placeholder}\": \"{editor.Text}\"");
                    return;
                case DatePicker picker:
                    Add("date", picker, $"date: {picker.Date:yyyy-MM-dd}");
                    return;
                case Button button:
                    Add("button", button, $"button: {Flat(button.Text)}{(button.IsEnabled ? "" : " (disabled)")}");
                    return;
                case CheckBox box:
                    Add("check", box, $"check: [{(box.IsChecked ? "x" : " ")}] {(box as SfCheckBox)?.Text}");
                    return;
                case SfComboBox combo:
                    var choices = combo.ItemTexts.Select((t, i) => $"{i + 1}) {t}");
                    Add("combo", combo, $"combo: {(combo.Content as Label)?.Text} -- {string.Join("  ", choices)}");
                    return;
                case View list when list is SfListView || list is SfRotator:
                    IList<View> views = ((dynamic)list).ItemViews;
                    Add("list", list, $"list: {views.Count} items");
                    for (var i = 0; i < views.Count; i++)
                    {
                        if (views[i].IsVisible) Add("item", list, "item: " + string.Join(" | ", Texts(views[i])), i);
                    }
                    return;
                case Syncfusion.SfRangeSlider.XForms.SfRangeSlider slider:
                    Add("slider", slider, $"slider: {slider.Value} ({slider.Minimum} a {slider.Maximum}){(slider.IsEnabled ? "" : " (disabled)")}");
                    return;
                case WebView web:
                    Add("web", web, "web: " + web.Source switch
                    {
                        UrlWebViewSource url => url.Url,
                        HtmlWebViewSource html => Flat(Regex.Replace(html.Html ?? "", "<[^>]*>", " ")),
                        _ => "",
                    });
                    return;
                case SfPopupLayout popup:
                    foreach (var child in ((IElementController)popup).LogicalChildren) Walk(child, inTappable);
                    if (popup.IsOpen && popup.OpenContent != null)
                    {
                        Add("popup", popup, "pop-up: " + popup.PopupView?.HeaderTitle);
                        Walk(popup.OpenContent, false);
                    }
                    return;
            }
            if (element.GetType().Name == "SfSignaturePad")
            {
                Add("sign", element, "signature pad");
                return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren) Walk(child, inTappable);
        }

        static IEnumerable<string> Texts(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible) return Enumerable.Empty<string>();
            var own = element switch
            {
                Label label => TextOf(label),
                Button button => button.Text,
                InputView input => input.Text,
                Image { Source: FileImageSource file } => $"({file.File})",
                Image { Source: UriImageSource uri } => $"({uri.Uri})",
                Image { Source: StreamImageSource } => "(picture)",
                _ => null,
            };
            var children = ((IElementController)element).LogicalChildren.SelectMany(Texts);
            return string.IsNullOrEmpty(own) ? children : new[] { own }.Concat(children);
        }

        static string TextOf(Label label) => Flat(label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text);

        static string Flat(string text) => Regex.Replace(text ?? "", @"\s+", " ").Trim();
    }
}
