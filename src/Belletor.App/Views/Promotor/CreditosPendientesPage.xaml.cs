using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Belletor.App.Entities;
using Belletor.App.ViewModels.Promotor;

namespace Belletor.App.Views.Promotor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditosPendientesPage : ContentPage
    {
        CreditosPendientesViewModel viewModel;

        /// <summary>
        /// Crea un nuevo objeto de la clase <see cref="CreditosPendientesPage"/>
        /// </summary>
        public CreditosPendientesPage()
        {
            // Hides the platform bar, since row 0 draws its own header.
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            viewModel = new CreditosPendientesViewModel(Navigation);

            BindingContext = viewModel;
        }

        /// <summary>
        /// Manejador del evento del boton de Busqueda
        /// </summary>
        /// <param name="sender">Objeto que generó el evento</param>
        /// <param name="e">Objeto <see cref="EventArgs"/> con la información del evento</param>
        private void SearchButton_Clicked(object sender, EventArgs e)
        {
            //show search entry
            Search.IsVisible = true;
            Title.IsVisible = false;
            SearchButton.IsVisible = false;

            if (TitleStack != null)
            {

                // Width grows from 0 to the row width over 250 ms, with opacity as its fraction of
                // that width. At a width of 180 in a 360-wide row, opacity is 0.5.
                new Animation(property =>
                {
                    //update width
                    Search.WidthRequest = property;
                    //update opacity
                    double opacity = property / TitleStack.Width;
                    Search.Opacity = opacity;
                }, 0, TitleStack.Width)
                .Commit(Search, // animation parent
                       "Expand",  //animation name
                       16, //frame rate
                       250, //duration
                       Easing.Linear, //easing
                       (param1, param2) => SearchExpandAnimationCompleted()); //callback)
            }
        }

        /// <summary>
        /// Manejador del evento del boton de regresar de la busqueda
        /// </summary>
        /// <param name="sender">Objeto que generó el evento</param>
        /// <param name="e">Objeto <see cref="EventArgs"/> con la información del evento</param>
        private void BackToTitle_Clicked(object sender, EventArgs e)
        {
            SearchButton.IsVisible = true;

            if (TitleStack != null)
            {

                new Animation(property =>
                {
                    //update width
                    Search.WidthRequest = property;
                    //update opacity
                    double opacity = property / TitleStack.Width;
                    Search.Opacity = opacity;

                }, TitleStack.Width, 0)
                  .Commit(Search, // animation parent
                         "Shrink",  //animation name
                         16, //frame rate
                         250, //duration
                         Easing.Linear, //easing
                         (param1, param2) => SearchBoxAnimationCompleted()); //callback)
            }

            // Clearing the bound entry also clears the search term, so the search below runs
            // without a filter.
            SearchEntry.Text = string.Empty;

            viewModel.BuscarCommand.Execute(null);
        }

        /// <summary>
        /// Manejador del evento boton busqueda
        /// </summary>
        private void SearchBoxAnimationCompleted()
        {
            // The title is swapped back in only when the shrink ends, so the box stays visible
            // while it narrows.
            Search.IsVisible = false;
            Title.IsVisible = true;
        }

        /// <summary>
        /// Manejador del evento boton busqueda
        /// </summary>
        private void SearchExpandAnimationCompleted()
        {
            // Focus waits for the full width, so the keyboard opens on the expanded box.
            SearchEntry.Focus();
        }

        /// <summary>
        /// Manejador del evento del boton do search
        /// </summary>
        /// <param name="sender">Objeto que generó el evento</param>
        /// <param name="e">Objeto <see cref="EventArgs"/> con la información del evento</param>
        private void DoSearch_OnClicked(object sender, EventArgs e)
        {
            viewModel.BuscarCommand.Execute(null);
        }

        /// <summary>
        /// Manejador de evento del SfListView
        /// </summary>
        /// <param name="sender">Objeto que generó el evento</param>
        /// <param name="e">Objeto <see cref="ItemTappedEventArgs"/> con la información del evento</param>
        private void SfListView_OnItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Taps on items that are not a CreditoPromotor are ignored.
            CreditoPromotor credito = e.ItemData as CreditoPromotor;

            if (credito is null)
                return;

            // Only one ProcesoClientePage may be open, so a repeated tap cannot push it twice. Any
            // page of that type blocks the push, whatever credit it shows.
            if (Navigation.NavigationStack.All(x => x.GetType() != typeof(ProcesoClientePage)))
            {
                // Modal pages live on a separate stack, so that stack is checked as well.
                if (Navigation.ModalStack.All(x => x.GetType() != typeof(ProcesoClientePage)))
                {

                    Navigation.PushAsync(new ProcesoClientePage(credito.IdCredito));
                }
            }
        }
    }
}
