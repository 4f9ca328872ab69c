/*
 * Builds the page and two code-defined data templates: a support notice whose bound phone number
 * is underlined, tinted with the PrimaryColor resource and tappable to run a bound call command,
 * and a scrollable observations label that renders HTML. Both resolve their bindings against the
 * binding context the host gives the created content.
 */
using Belletor.App.Controls;
using Belletor.App.Converters;
using Belletor.App.Views.Common;
using Plugin.DeviceInfo;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.PopupLayout;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Enrolamiento
{
  public partial class DatosPersonalesPage : ContentPage
  {
    #region Constructor
    public DatosPersonalesPage()
    {
      // Loads the XAML-defined part of the page; it must run before named elements are used.
      InitializeComponent();
    }
    #endregion

    #region Plantillas
    private static DataTemplate CrearPlantillaSoporte()
    {
      // The lambda runs once per created instance, so each one gets its own spans and tap
      // recognizer.
      return new DataTemplate(() =>
      {
        var telsoporte = new Span
        {
          TextDecorations = TextDecorations.Underline
        };
        telsoporte.SetBinding(Span.TextProperty, "UserDatosPersonales.TelefonoSoporte");
        telsoporte.SetDynamicResource(Span.TextColorProperty, "PrimaryColor");

        var tapLlamar = new TapGestureRecognizer();
        // Only the number span carries the recognizer, so tapping the surrounding text does not
        // invoke CommandLlamar.
        tapLlamar.SetBinding(TapGestureRecognizer.CommandProperty, "CommandLlamar");
        telsoporte.GestureRecognizers.Add(tapLlamar);

        var texto = new FormattedString();
        texto.Spans.Add(new Span
        {
          Text = "Cualquier duda o aclaración favor de comunicarte a soporte al ",
          TextColor = Color.Black
        });
        texto.Spans.Add(telsoporte);
        texto.Spans.Add(new Span { Text = "." });

        var label = new Label
        {
          Padding = new Thickness(10),
          FontSize = 14,
          HorizontalOptions = LayoutOptions.FillAndExpand,
          FormattedText = texto
        };
        // These attached values only take effect when the label's parent is a Grid.
        Grid.SetRow(label, 2);
        Grid.SetColumn(label, 1);
        return label;
      });
    }

    private static DataTemplate CrearPlantillaComentarios()
    {
      return new DataTemplate(() =>
      {
        var observaciones = new Label
        {
          HorizontalOptions = LayoutOptions.StartAndExpand,
          Margin = new Thickness(10),
          VerticalOptions = LayoutOptions.FillAndExpand,
          HorizontalTextAlignment = TextAlignment.Start,
          VerticalTextAlignment = TextAlignment.Center,
          FontSize = 18,
          TextColor = Color.Black,
          TextType = TextType.Html
        };
        // Because TextType is Html, markup in Observaciones is rendered rather than shown
        // literally.
        observaciones.SetBinding(Label.TextProperty, "Observaciones");

        var grid = new Grid
        {
          HorizontalOptions = LayoutOptions.FillAndExpand,
          VerticalOptions = LayoutOptions.FillAndExpand
        };
        grid.Children.Add(observaciones);

        // Wrapping in a ScrollView lets long observations scroll instead of being clipped.
        return new ScrollView { Content = grid };
      });
    }
    #endregion
  }
}
