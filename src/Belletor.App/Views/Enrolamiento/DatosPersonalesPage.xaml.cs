/*
 * Code-behind for an enrollment page that builds and binds a view model from the navigation,
 * configuration and operation, then assigns the two popups' content templates. Its handlers open
 * the comments popup and, when a periodicity is chosen, reset the payment-day pickers.
 */
using System;
using Belletor.App.Entities;
using Belletor.App.ViewModels.Enrolamiento;
using Syncfusion.XForms.ComboBox;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Enrolamiento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DatosPersonalesPage : ContentPage
    {
        readonly DatosPersonalesViewModel viewModel;

        public DatosPersonalesPage(ClienteConfiguracion configuracion, Operacion operacion)
        {
            // InitializeComponent runs first so the named popups and pickers exist before they are
            // used.
            InitializeComponent();
            viewModel = new DatosPersonalesViewModel(Navigation,configuracion,operacion);
            BindingContext = viewModel;
            popUpComentarios.PopupView.ContentTemplate = CrearPlantillaComentarios();
            popUpSoporte.PopupView.ContentTemplate = CrearPlantillaSoporte();
        }

        private void MainLabelNavigation_OnClicked(object sender, EventArgs e)
        {
            popUpComentarios.IsOpen = true;
            popUpComentarios.StaysOpen = true;
        }

        private void IdCatPeriodicidad_OnSelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            // Both day pickers are cleared on every change, so a day chosen under the old
            // periodicity does not carry over.
            DiaPagoEntry.SelectedItem = null;
            DiaPago2Entry.SelectedItem = null;
            var catalogoPeriodicidad = e.Value as CatalogoPeriodicidad;
            // When the value is null or not a CatalogoPeriodicidad, the second container keeps its
            // current visibility.
            if (catalogoPeriodicidad != null)
            {
                if (catalogoPeriodicidad.DiasPago2 == null)
                {
                    DiasPago2Container.IsVisible = false;
                }
                else
                {
                    DiasPago2Container.IsVisible = true;
                }
            }
        }
    }
}
