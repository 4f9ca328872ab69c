using Belletor.App.Persistencia;
using Belletor.App.Servicios;
using Belletor.App.ViewModels.Enrolamiento;
using Syncfusion.XForms.PopupLayout;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Enrolamiento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CorreoPage : ContentPage
    {
        /// <summary>
        /// Null when the BindingContext is not a CorreoViewModel, so callers must handle a missing
        /// view model.
        /// </summary>
        private CorreoViewModel Vm { get { return this.BindingContext as CorreoViewModel; } }
        public CorreoPage()
        {
            InitializeComponent();
        }

        private void MainLabelNavigation_OnClicked(object sender, EventArgs e)
        {
            // The XAML binds IsOpen to DisplayPopUp, so setting it here opens the pop-up without
            // changing the view model.
            popUpComentarios.IsOpen = true;
        }
    }
}
