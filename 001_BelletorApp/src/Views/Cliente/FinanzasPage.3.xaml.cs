using Belletor.App.Views.Popups;
using Belletor.App.Views.Common.Enums;
using Xamarin.Essentials;
using Plugin.DeviceInfo;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using SkiaSharp;
using Belletor.App.Controls;
using Plugin.Media;
using Belletor.App.Helpers;
using Belletor.App.Views.Templates;
using Xamarin.Forms.Xaml;
using Lottie.Forms;
using Syncfusion.ListView.XForms.ScrollProvider;
using Syncfusion.XForms.Border;
using System.ComponentModel.DataAnnotations;
using Xamarin.Forms.Shapes;
using Syncfusion.XForms.ComboBox;
using System.Net.NetworkInformation;

namespace Belletor.App.Views.Cliente
{
    public partial class FinanzasPage : ContentPage
    {
        /// <summary>
        /// Each read of this property builds a new DataTemplate, and the factory builds a new
        /// border and MovimientosTemplate for every cell, so no view is shared between rows.
        /// </summary>
        private DataTemplate MovimientoItemTemplate => new DataTemplate(() =>
        {
            var border = new SfBorder
            {
                Margin = new Thickness(5),
                BorderWidth = 1,
                CornerRadius = new Thickness(10),
                HasShadow = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new MovimientosTemplate()
            };
            // Dynamic resources follow later changes to the "Gray-White" entry. Fill and border
            // share that key, so the border matches the background.
            border.SetDynamicResource(SfBorder.BackgroundColorProperty, "Gray-White");
            border.SetDynamicResource(SfBorder.BorderColorProperty, "Gray-White");

            return new ViewCell { View = border };
        });
    }
}
