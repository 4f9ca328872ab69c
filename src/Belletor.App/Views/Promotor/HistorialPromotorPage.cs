using Belletor.App.Entities;
using Belletor.App.ViewModels.Promotor;
using Syncfusion.ListView.XForms;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Promotor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistorialPromotorPage : ContentPage
    {
        private HistorialPromotorViewModel viewModel;

        public HistorialPromotorPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            viewModel = new HistorialPromotorViewModel(Navigation);
            BindingContext = viewModel;
        }

        #region Busqueda

        /// <summary>
        /// EVENTO DISPARADO AL PRESIONAR EL BOTON BUSQUEDA
        /// <param name="sender">Fuente del evento</param>
        /// <param name="e">Argumentos del evento</param>
        /// </summary>
        private void SearchButton_Clicked(object sender, EventArgs e)
        {
            // Search must be visible before the animation starts, or the width change would not be
            // shown.
            Search.IsVisible = true;
            Title.IsVisible = false;
            SearchButton.IsVisible = false;

            if (TitleStack != null)
            {
                new Animation((property) =>
                {
                    Search.WidthRequest = property;
                    // Opacity follows the width as a fraction of the header. With a 300 wide
                    // header, a width of 150 gives opacity 0.5.
                    var transitionValue = property / TitleStack.Width;
                    Search.Opacity = transitionValue;
                }, 0, TitleStack.Width, Easing.Linear, null).Commit(Search, "Expand", length: 250, rate: 16, finished: (p, q) => SearchExpandAnimationCompleted());
            }
        }

        /// <summary>
        /// EVENTO DISPARADO AL PRESIONAR EL BOTON REGRESAR
        /// <param name="sender">Fuente del evento</param>
        /// <param name="e">Argumentos del evento</param>
        /// </summary>
        private void BackToTitle_Clicked(object sender, EventArgs e)
        {
            // The button comes back at once, but Title returns only after the shrink finishes.
            SearchButton.IsVisible = true;

            if (TitleStack != null)
            {
                new Animation((property) =>
                {
                    Search.WidthRequest = property;
                    var transitionValue = property / TitleStack.Width;
                    Search.Opacity = transitionValue;
                }, TitleStack.Width, 0, Easing.Linear, null).Commit(Search, "Shrink", length: 250, rate: 16, finished: (p, q) => SearchBoxAnimationCompleted());
            }

            // The entry is cleared before the search runs, so the list is searched with empty
            // text.
            SearchEntry.Text = string.Empty;
            viewModel.BuscarCommand.Execute(null);
        }

        /// <summary>
        /// OCULTA LA BARRA DE BUSQUEDA Y MUESTRA EL TITULO DEL HEADER
        /// </summary>
        private void SearchBoxAnimationCompleted()
        {
            Search.IsVisible = false;
            Title.IsVisible = true;
        }

        private void SearchExpandAnimationCompleted()
        {
            SearchEntry.Focus();
        }

        #endregion

        #region HistorialPage EXECUTIONS

        /// <summary>
        /// EVENTO DISPARADO AL PRESIONAR EL BOTON DE BUSCAR LA TABLA
        /// <param name="sender">Fuente del evento</param>
        /// <param name="e">Argumentos del evento</param>
        /// </summary>
        private void DoSearch_OnClicked(object sender, EventArgs e)
        {
            viewModel.BuscarCommand.Execute(null);
        }

        /// <summary>
        /// EVENTO DISPARADO AL PRESIONAR UN ELEMENTO DE LA TABLA
        /// <param name="sender">Fuente del evento</param>
        /// <param name="e">Argumentos del evento</param>
        /// </summary>
        private void SfListView_OnItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (e.ItemData is CreditoPromotor item)
            {
                // Both the navigation stack and the modal stack are checked, so a repeated tap
                // never opens a second detail page over an open one. Only the exact type
                // DetalleCreditoPage counts as a match.
                if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(DetalleCreditoPage)))
                {
                    if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(DetalleCreditoPage)))
                    {
                        // The push task is discarded, so an exception it throws is never observed
                        // here.
                        _ = Navigation.PushAsync(new DetalleCreditoPage(item.IdCredito));
                    }
                }
            }
        }

        #endregion
    }
}
