/*
 * Parameterless constructor for the partial CorreoPage, building its XAML-defined layout.
 */
using Belletor.App.ViewModels.Enrolamiento;
using Syncfusion.XForms.PopupLayout;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Enrolamiento
{
    public partial class CorreoPage : ContentPage
    {
        /// <summary>
        /// Yields null while BindingContext is unset or holds something other than a
        /// CorreoViewModel, because of the "as" cast.
        /// </summary>
        private CorreoViewModel Vm { get { return this.BindingContext as CorreoViewModel; } }
        public CorreoPage()
        {
            InitializeComponent();
        }
    }
}
