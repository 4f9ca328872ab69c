/*
 * Fills this resource dictionary with colors, icon strings and control styles. Style setters reach
 * other entries either through DynamicResource keys, resolved later, or through
 * FindStaticResource, resolved at once.
 */
using System.Collections.Generic;
using Belletor.App.Controls;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.Graphics;
using Xamarin.Forms;
using DynamicResource = Xamarin.Forms.Internals.DynamicResource;

namespace Belletor.App.Views.Forms {
	public partial class Styles : ResourceDictionary {
		/// <summary>
		/// The colors must be added before the styles, because FindStaticResource reads them
		/// immediately.
		/// </summary>
		private void InitializeComponent() {
			Add("EntryPlaceholderColor", new Color(1, 1, 1, 0.6274510025978088));
			Add("BorderBackgroundColor", new Color(1, 1, 1, 0.125490203499794));
			Add("GradientStartColor", new Color(0.003921568859368563, 0.18039216101169586, 0.545098066329956, 1));
			Add("GradientEndColor", new Color(0.24705882370471954, 0, 0.2549019753932953, 1));
			Add("GradientStart", new Color(0.4431372582912445, 0.239215686917305, 0.45490196347236633, 1));
			Add("GradientEnd", new Color(0.13333334028720856, 0.11764705926179886, 0.3764705955982208, 1));
			Add("TwitterBlue", new Color(0.3333333432674408, 0.6745098233222961, 0.9333333373069763, 1));
			Add("Red", new Color(0.8627451062202454, 0.30588236451148987, 0.2549019753932953, 1));
			Add("FacebookBlue", new Color(0.25882354378700256, 0.40392157435417175, 0.6980392336845398, 1));
			Add("LightGreen", new Color(0.2078431397676468, 0.7764706015586853, 0.3490196168422699, 1));
			Add("FacebookLogin", new Color(0.23137255012989044, 0.3490196168422699, 0.5960784554481506, 1));
			Add("DropDownButtonIcon", "");
			Add("AvatarIcon", "");
			Add("FaceBook", "");
			Add("Google", "");
			Add("Twitter", "");

			var loginPageStyle = new Style(typeof(ContentPage));
			loginPageStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("PrimaryColor") });
			Add("LoginPageStyle", loginPageStyle);

			var contentPageStyle = new Style(typeof(ContentPage));
			var onPlatformImageSource = new OnPlatform<ImageSource>();
			onPlatformImageSource.Android = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString("LoginBackground.png");
			onPlatformImageSource.WinPhone = (ImageSource)new ImageSourceConverter().ConvertFromInvariantString("LoginBackground.png");
			contentPageStyle.Setters.Add(new Setter { Property = Page.BackgroundImageSourceProperty, Value = onPlatformImageSource });
			Add("ContentPageStyle", contentPageStyle);

			var labelStyle = new Style(typeof(Label));
			labelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-White") });
			labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new FontSizeConverter().ConvertFromInvariantString("14") });
			labelStyle.Setters.Add(new Setter { Property = Label.LineHeightProperty, Value = 1.25 });
			Add("LabelStyle", labelStyle);

			var entryStyle = new Style(typeof(BorderlessEntry));
			entryStyle.Setters.Add(new Setter { Property = Entry.PlaceholderColorProperty, Value = FindStaticResource("EntryPlaceholderColor") });
			entryStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
			entryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = new DynamicResource("Gray-White") });
			entryStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = new FontSizeConverter().ConvertFromInvariantString("16") });
			entryStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(15, 0) });
			entryStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d });
			entryStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
			entryStyle.Setters.Add(new Setter { Property = Entry.ReturnTypeProperty, Value = ReturnType.Done });
			Add("EntryStyle", entryStyle);

			var sfButtonStyle = new Style(typeof(SfButton));
			sfButtonStyle.Setters.Add(new Setter { Property = SfButton.TextColorProperty, Value = new DynamicResource("Gray-White") });
			sfButtonStyle.Setters.Add(new Setter { Property = SfButton.BackgroundColorProperty, Value = Color.Transparent });
			sfButtonStyle.Setters.Add(new Setter { Property = SfButton.BorderColorProperty, Value = new DynamicResource("Secondary") });
			sfButtonStyle.Setters.Add(new Setter { Property = SfButton.BorderWidthProperty, Value = 1d });
			sfButtonStyle.Setters.Add(new Setter { Property = SfButton.FontFamilyProperty, Value = FindStaticResource("Montserrat-SemiBold") });
			sfButtonStyle.Setters.Add(new Setter { Property = SfButton.FontSizeProperty, Value = new FontSizeConverter().ConvertFromInvariantString("16") });
			sfButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d });
			sfButtonStyle.Setters.Add(new Setter { Property = SfButton.VerticalTextAlignmentProperty, Value = new TextAlignmentConverter().ConvertFromInvariantString("Center") });
			Add("SfButtonStyle", sfButtonStyle);

			var sfFlatButtonStyle = new Style(typeof(SfButton));
			sfFlatButtonStyle.Setters.Add(new Setter { Property = SfButton.BackgroundColorProperty, Value = Color.Transparent });
			sfFlatButtonStyle.Setters.Add(new Setter { Property = SfButton.TextColorProperty, Value = new DynamicResource("Secondary") });
			sfFlatButtonStyle.Setters.Add(new Setter { Property = SfButton.FontFamilyProperty, Value = FindStaticResource("Montserrat-SemiBold") });
			sfFlatButtonStyle.Setters.Add(new Setter { Property = SfButton.FontSizeProperty, Value = new FontSizeConverter().ConvertFromInvariantString("14") });
			sfFlatButtonStyle.Setters.Add(new Setter { Property = SfButton.VerticalTextAlignmentProperty, Value = new TextAlignmentConverter().ConvertFromInvariantString("Center") });
			Add("SfFlatButtonStyle", sfFlatButtonStyle);

			var sfBorderStyle = new Style(typeof(SfBorder));
			sfBorderStyle.Setters.Add(new Setter { Property = SfBorder.BackgroundColorProperty, Value = FindStaticResource("BorderBackgroundColor") });
			sfBorderStyle.Setters.Add(new Setter { Property = SfBorder.BorderColorProperty, Value = Color.Transparent });
			sfBorderStyle.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(0) });
			sfBorderStyle.Setters.Add(new Setter { Property = SfBorder.BorderWidthProperty, Value = 1d });
			Add("SfBorderStyle", sfBorderStyle);

			var sfGradientViewStyle = new Style(typeof(SfGradientView));
			sfGradientViewStyle.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 0.82 });
			sfGradientViewStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
			sfGradientViewStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
			var gradientViewBrush = new SfLinearGradientBrush();
			gradientViewBrush.StartPoint = new Point(0, 0);
			gradientViewBrush.EndPoint = new Point(1, 1);
			var gradientEndColorStop = new SfGradientStop();
			gradientEndColorStop.Offset = 0;
			gradientEndColorStop.Color = (Color)FindStaticResource("GradientEndColor");
			gradientViewBrush.GradientStops.Add(gradientEndColorStop);
			var gradientStartColorStop = new SfGradientStop();
			gradientStartColorStop.Offset = 1;
			gradientStartColorStop.Color = (Color)FindStaticResource("GradientStartColor");
			gradientViewBrush.GradientStops.Add(gradientStartColorStop);
			sfGradientViewStyle.Setters.Add(new Setter { Property = SfGradientView.BackgroundBrushProperty, Value = gradientViewBrush });
			Add("SfGradientViewStyle", sfGradientViewStyle);

			var sfGradientStyle = new Style(typeof(SfGradientView));
			sfGradientStyle.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 1d });
			sfGradientStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
			sfGradientStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
			var gradientBrush = new SfLinearGradientBrush();
			gradientBrush.StartPoint = new Point(0, 0);
			gradientBrush.EndPoint = new Point(1, 1);
			var gradientStartStop = new SfGradientStop();
			gradientStartStop.Offset = 0;
			gradientStartStop.Color = (Color)FindStaticResource("GradientStart");
			gradientBrush.GradientStops.Add(gradientStartStop);
			var gradientEndStop = new SfGradientStop();
			gradientEndStop.Offset = 1;
			gradientEndStop.Color = (Color)FindStaticResource("GradientEnd");
			gradientBrush.GradientStops.Add(gradientEndStop);
			sfGradientStyle.Setters.Add(new Setter { Property = SfGradientView.BackgroundBrushProperty, Value = gradientBrush });
			Add("SfGradientStyle", sfGradientStyle);

			var headerLabelStyle = new Style(typeof(Label));
			headerLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("Montserrat-Bold") });
			headerLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new FontSizeConverter().ConvertFromInvariantString("14") });
			headerLabelStyle.Setters.Add(new Setter { Property = Label.LineHeightProperty, Value = 1.5 });
			headerLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-900") });
			Add("HeaderLabelStyle", headerLabelStyle);

			var formBorderStyle = new Style(typeof(SfBorder));
			formBorderStyle.Setters.Add(new Setter { Property = SfBorder.BorderColorProperty, Value = new DynamicResource("Gray-300") });
			formBorderStyle.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(4) });
			formBorderStyle.Setters.Add(new Setter { Property = Layout.PaddingProperty, Value = new Thickness(12, 8) });
			formBorderStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 8) });
			formBorderStyle.Setters.Add(new Setter { Property = SfBorder.BackgroundColorProperty, Value = new DynamicResource("Gray-White") });
			Add("FormBorderStyle", formBorderStyle);

			var businessFormBorderStyle = new Style(typeof(SfBorder));
			businessFormBorderStyle.Setters.Add(new Setter { Property = SfBorder.BorderColorProperty, Value = new DynamicResource("Gray-300") });
			businessFormBorderStyle.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(4) });
			businessFormBorderStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
			businessFormBorderStyle.Setters.Add(new Setter { Property = SfBorder.BackgroundColorProperty, Value = new DynamicResource("Gray-White") });
			Add("BusinessFormBorderStyle", businessFormBorderStyle);

			var entryTextStyle = new Style(typeof(BorderlessEntry));
			entryTextStyle.Setters.Add(new Setter { Property = Entry.FontFamilyProperty, Value = FindStaticResource("Montserrat-Regular") });
			entryTextStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = new FontSizeConverter().ConvertFromInvariantString("16") });
			entryTextStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = new DynamicResource("Gray-900") });
			entryTextStyle.Setters.Add(new Setter { Property = Entry.PlaceholderColorProperty, Value = new DynamicResource("Gray-700") });
			Add("EntryTextStyle", entryTextStyle);

			var datePickerStyle = new Style(typeof(DatePicker));
			datePickerStyle.Setters.Add(new Setter { Property = DatePicker.FontFamilyProperty, Value = FindStaticResource("Montserrat-Regular") });
			datePickerStyle.Setters.Add(new Setter { Property = DatePicker.FontSizeProperty, Value = new FontSizeConverter().ConvertFromInvariantString("16") });
			datePickerStyle.Setters.Add(new Setter { Property = DatePicker.TextColorProperty, Value = new DynamicResource("Gray-700") });
			Add("DatePickerStyle", datePickerStyle);

			var comboBoxStyle = new Style(typeof(SfComboBox));
			comboBoxStyle.Setters.Add(new Setter { Property = SfComboBox.FontFamilyProperty, Value = FindStaticResource("Montserrat-Regular") });
			comboBoxStyle.Setters.Add(new Setter { Property = SfComboBox.TextSizeProperty, Value = new FontSizeConverter().ConvertFromInvariantString("16") });
			comboBoxStyle.Setters.Add(new Setter { Property = SfComboBox.TextColorProperty, Value = new DynamicResource("Gray-700") });
			comboBoxStyle.Setters.Add(new Setter { Property = SfComboBox.ShowBorderProperty, Value = false });
			comboBoxStyle.Setters.Add(new Setter { Property = SfComboBox.WatermarkColorProperty, Value = new DynamicResource("Gray-700") });
			comboBoxStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(8, 3, 0, -3) });
			comboBoxStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d });
			Add("ComboBoxStyle", comboBoxStyle);

			var entryTextBoxStyle = new Style(typeof(BorderlessEntry));
			entryTextBoxStyle.Setters.Add(new Setter { Property = Entry.FontFamilyProperty, Value = FindStaticResource("Montserrat-Regular") });
			entryTextBoxStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = new FontSizeConverter().ConvertFromInvariantString("16") });
			entryTextBoxStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = new DynamicResource("Gray-900") });
			entryTextBoxStyle.Setters.Add(new Setter { Property = Entry.PlaceholderColorProperty, Value = new DynamicResource("Gray-700") });
			entryTextBoxStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(12, 0) });
			entryTextBoxStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d });
			Add("EntryTextBoxStyle", entryTextBoxStyle);

			var socialIconButtonStyle = new Style(typeof(SfButton));
			socialIconButtonStyle.Setters.Add(new Setter { Property = SfButton.FontSizeProperty, Value = new FontSizeConverter().ConvertFromInvariantString("18") });
			socialIconButtonStyle.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(22) });
			socialIconButtonStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			socialIconButtonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
			socialIconButtonStyle.Setters.Add(new Setter { Property = SfButton.VerticalTextAlignmentProperty, Value = new TextAlignmentConverter().ConvertFromInvariantString("Center") });
			socialIconButtonStyle.Setters.Add(new Setter { Property = SfButton.HorizontalTextAlignmentProperty, Value = new TextAlignmentConverter().ConvertFromInvariantString("Center") });
			socialIconButtonStyle.Setters.Add(new Setter { Property = SfButton.FontFamilyProperty, Value = FindStaticResource("FontIcons") });
			socialIconButtonStyle.Setters.Add(new Setter { Property = SfButton.TextColorProperty, Value = new DynamicResource("Gray-White") });
			Add("SocialIconButtonStyle", socialIconButtonStyle);
		}

		private object FindStaticResource(string key) {
			object value;
			if (TryGetValue(key, out value))
				return value;
			// Falls back to the application's resources, e.g. for "Montserrat-SemiBold", which is
			// not added here.
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			// A missing key stops InitializeComponent.
			throw new KeyNotFoundException($"StaticResource not found for key {key}");
		}
	}
}
