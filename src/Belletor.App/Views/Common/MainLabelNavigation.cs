/*
 * Draws a white title label and a transparent icon button side by side, both driven by three
 * bindable properties of the control. The bindings use source: this, so they read the control's
 * own properties rather than the BindingContext inherited from the page. The button's click is
 * re-raised as the control's Clicked, with the control as sender.
 */
using System;
using Xamarin.Forms;

namespace Belletor.App.Views.Common
{
    /// <summary>
    /// Header of the pushed pages: the page's name and, when IsVisibleMenu, an icon (MenuIcon)
    /// that raises Clicked, e.g. to open the comments pop-up.
    /// </summary>
    public class MainLabelNavigation : ContentView
    {
        /// <summary>
        /// Defaults: no text, menu hidden, no icon.
        /// </summary>
        public static readonly BindableProperty LabelTextProperty = BindableProperty.Create(nameof(LabelText), typeof(string), typeof(MainLabelNavigation), null);
        public static readonly BindableProperty IsVisibleMenuProperty = BindableProperty.Create(nameof(IsVisibleMenu), typeof(bool), typeof(MainLabelNavigation), false);
        public static readonly BindableProperty MenuIconProperty = BindableProperty.Create(nameof(MenuIcon), typeof(string), typeof(MainLabelNavigation), null);

        public event EventHandler Clicked;

        public MainLabelNavigation()
        {
            // StartAndExpand gives the label the spare width, which pushes the button to the right
            // end.
            var label = new Label { TextColor = Color.White, FontSize = 18, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand };
            label.SetBinding(Label.TextProperty, new Binding(nameof(LabelText), source: this));

            var menu = new Button { BackgroundColor = Color.Transparent, TextColor = Color.White, HorizontalOptions = LayoutOptions.End };
            // Using the FontIcons resource means MenuIcon is shown as a font glyph. As a dynamic
            // resource, the font follows later changes to that resource.
            menu.SetDynamicResource(Button.FontFamilyProperty, "FontIcons");
            menu.SetBinding(Button.TextProperty, new Binding(nameof(MenuIcon), source: this));
            // When IsVisibleMenu is false, the button is hidden and takes no space in the row.
            menu.SetBinding(IsVisibleProperty, new Binding(nameof(IsVisibleMenu), source: this));
            menu.Clicked += (sender, e) => Clicked?.Invoke(this, e);

            Padding = new Thickness(15, 0);
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { label, menu } };
        }

        public string LabelText
        {
            get { return (string)GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }

        public bool IsVisibleMenu
        {
            get { return (bool)GetValue(IsVisibleMenuProperty); }
            set { SetValue(IsVisibleMenuProperty, value); }
        }

        public string MenuIcon
        {
            get { return (string)GetValue(MenuIconProperty); }
            set { SetValue(MenuIconProperty, value); }
        }
    }
}
