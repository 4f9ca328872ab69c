/*
 * Builds in code a template that shows the bound Observaciones text as HTML inside a scrollable
 * grid on the page.
 */
using Xamarin.Forms;

namespace Belletor.App.Views.Enrolamiento
{
    public partial class ValidacionDatosPage : ContentPage
    {
        /// <summary>
        /// Because this property is expression-bodied, each read builds a new DataTemplate instead
        /// of reusing one.
        /// </summary>
        private static DataTemplate ComentariosContentTemplate => new DataTemplate(() =>
        {
            var observacionesLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = 10,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 18,
                TextColor = Color.Black,
                TextType = TextType.Html
            };
            // The path resolves against whatever binding context the templated view receives, and
            // the Html text type renders markup in that string.
            observacionesLabel.SetBinding(Label.TextProperty, "Observaciones");

            // The ScrollView lets long observation text scroll instead of being cut off.
            return new ScrollView
            {
                Content = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children =
                    {
                        observacionesLabel
                    }
                }
            };
        });
    }
}
