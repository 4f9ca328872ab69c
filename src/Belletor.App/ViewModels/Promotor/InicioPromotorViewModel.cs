/*
 * Drives the promoter's home screen. Three commands each push one page, and two gradient colours
 * are derived from the configured primary colour. Every command first checks both the navigation
 * stack and the modal stack, and it pushes only if no page of that type is on either one, so
 * repeated taps do not stack duplicate pages.
 */
using Belletor.App.Entities;
using Belletor.App.Views.Promotor;
using System;
using System.Linq;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Promotor
{
    public class InicioPromotorViewModel : BaseViewModel
    {
        private Color _gradientColor1 { get; set; }
        private Color _gradientColor2 { get; set; }

        public Color GradientColor1
        {
            get
            {
                return _gradientColor1;
            }
            set
            {
                _gradientColor1 = value;
                OnPropertyChanged(nameof(GradientColor1));
            }
        }

        public Color GradientColor2
        {
            get
            {
                return _gradientColor2;
            }
            set
            {
                _gradientColor2 = value;
                OnPropertyChanged(nameof(GradientColor2));
            }
        }

        public Command CreditosPendientesCommand { get; set; }
        public Command ComisionesCommand { get; set; }
        public Command HistorialCommand { get; set; }

        public InicioPromotorViewModel(INavigation navigation)
        {
            Navigation = navigation;

            CreditosPendientesCommand = new Command(CreditosPendientesTapped);
            ComisionesCommand = new Command(ComisionesTapped);
            HistorialCommand = new Command(HistorialTapped);


            // Puts the alpha byte E6 in front of ColorPrimario with its '#' removed, which gives
            // an eight-digit ARGB hex string. For example, "#1A2B3C" becomes "#E61A2B3C".
            GradientColor1 = Color.FromHex("#E6" + Settings.ColorPrimario.Replace("#", ""));
            // The second colour is the first one with its luminosity raised by 0.3, keeping hue,
            // saturation and alpha. For example, a luminosity of 0.4 becomes 0.7.
            GradientColor2 = GradientColor1.WithLuminosity(GradientColor1.Luminosity + 0.3);
        }

        private void CreditosPendientesTapped()
        {
            // The page type is compared exactly, so a page of another type never blocks the push.
            if (Navigation.NavigationStack.All(x => x.GetType() != typeof(CreditosPendientesPage)))
            {
                if (Navigation.ModalStack.All(x => x.GetType() != typeof(CreditosPendientesPage)))
                {
                    // PushAsync is not awaited, so the tap handler returns before the page is
                    // shown.
                    Navigation.PushAsync(new CreditosPendientesPage());
                }
            }
        }

        private void ComisionesTapped()
        {
            if (Navigation.NavigationStack.All(x => x.GetType() != typeof(ComisionesPromotorPage)))
            {
                if (Navigation.ModalStack.All(x => x.GetType() != typeof(ComisionesPromotorPage)))
                {
                    Navigation.PushAsync(new ComisionesPromotorPage());
                }
            }
        }

        private void HistorialTapped()
        {
            if (Navigation.NavigationStack.All(x => x.GetType() != typeof(HistorialPromotorPage)))
            {
                if (Navigation.ModalStack.All(x => x.GetType() != typeof(HistorialPromotorPage)))
                {
                    Navigation.PushAsync(new HistorialPromotorPage());
                }
            }
        }
    }
}
