// Stand-in for Syncfusion's SfPopupLayout: only the members the app calls. While IsOpen, the
// pop-up's content (made from PopupView's ContentTemplate and FooterTemplate, bound to the
// layout's context) is OpenContent, which the phone shows over the page.
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    public enum AutoSizeMode { None, Height, Width, Both }

    public class PopupView : BindableObject
    {
        public AutoSizeMode AutoSizeMode { get; set; }
        public static readonly BindableProperty HeaderTitleProperty = BindableProperty.Create(nameof(HeaderTitle), typeof(string), typeof(PopupView), null);

        public string HeaderTitle { get => (string)GetValue(HeaderTitleProperty); set => SetValue(HeaderTitleProperty, value); }
        public bool ShowFooter { get; set; } = true;
        public bool IsFullScreen { get; set; }
        public DataTemplate ContentTemplate { get; set; }
        public DataTemplate FooterTemplate { get; set; }
    }

    public class SfPopupLayout : ContentView
    {
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPopupLayout), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfPopupLayout)b).OnIsOpenChanged());

        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public bool StaysOpen { get; set; }
        public PopupView PopupView { get; set; } = new PopupView();

        /// <summary>The pop-up's content while it is open, else null.</summary>
        public View OpenContent { get; private set; }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            SetInheritedBindingContext(PopupView, BindingContext);
        }

        void OnIsOpenChanged()
        {
            OpenContent = null;
            if (IsOpen && PopupView?.ContentTemplate?.CreateContent() is View content)
            {
                var footer = PopupView.ShowFooter ? PopupView.FooterTemplate?.CreateContent() as View : null;
                OpenContent = footer == null ? content : new StackLayout { Children = { content, footer } };
                OpenContent.BindingContext = BindingContext;
            }
        }
    }
}
