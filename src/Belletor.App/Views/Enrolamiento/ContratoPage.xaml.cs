/*
 * A consent page holds an accept-all checkbox, three individual checkboxes and an accept button
 * that stays hidden until every box is ticked. The four PropertyChanged handlers keep the boxes in
 * step: ticking accept-all ticks the three, ticking the last of the three ticks accept-all, and
 * unticking one of the three unticks accept-all. Each change a handler makes raises another
 * handler, so every setter is guarded to fire only on a real change. Form state lives only in the
 * controls, and the view model serves as the binding context.
 */
using Belletor.App.Entities;
using Belletor.App.ViewModels.Enrolamiento;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Enrolamiento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Preserve(AllMembers = true)]
    public partial class ContratoPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and used as the BindingContext, so the XAML bindings
        /// resolve against it.
        /// </summary>
        readonly ContratoViewModel viewModel;
        
        public ContratoPage(ClienteConfiguracion conf)
        {
            InitializeComponent();

            // Hidden from the start, so acceptance only becomes possible through the handlers
            // below once all three boxes are ticked.
            btnAccept.IsVisible = false;
            // The page's Navigation is handed to the view model along with the configuration it
            // receives.
            viewModel = new ContratoViewModel(Navigation, conf);
            BindingContext = viewModel;
        }

        /// <summary>
        /// Acts on IsChecked changes only. Setting a child here raises that child's handler, which
        /// can set this box again. The "only if different" guards keep that from looping.
        /// </summary>
        private void BtnAceptarTodo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(BtnAceptarTodo.IsChecked)) return;
            if (BtnAceptarTodo.IsChecked == true)
            {
                // Each assignment raises that child's handler. Accept-all is already true then, so
                // those handlers skip ticking it again.
                if (BtnContratoServico.IsChecked != true) { BtnContratoServico.IsChecked = true; }
                if (BtnAceptarAvisosPrivaciadad.IsChecked != true) { BtnAceptarAvisosPrivaciadad.IsChecked = true; }
                if (BtnAceptarTerminosCodiciones.IsChecked != true) { BtnAceptarTerminosCodiciones.IsChecked = true; }
                btnAccept.IsVisible = true;
            }
            // Unticked by the user while every box was ticked; unticked because one box was
            // unticked, it leaves the others as they are.
            else if (BtnContratoServico.IsChecked == true && BtnAceptarAvisosPrivaciadad.IsChecked == true && BtnAceptarTerminosCodiciones.IsChecked == true)
            {
                // Each child going false raises its handler, which finds accept-all already false
                // and does nothing. The button is hidden here instead.
                if (BtnContratoServico.IsChecked != false) { BtnContratoServico.IsChecked = false; }
                if (BtnAceptarAvisosPrivaciadad.IsChecked != false) { BtnAceptarAvisosPrivaciadad.IsChecked = false; }
                if (BtnAceptarTerminosCodiciones.IsChecked != false) { BtnAceptarTerminosCodiciones.IsChecked = false; }
                btnAccept.IsVisible = false;
            }
        }

        /// <summary>
        /// This runs on any property change of the box and re-reads all four states. When the three
        /// are ticked and accept-all is not, it ticks accept-all. That raises the accept-all
        /// handler, which finds the children already ticked and only shows the button.
        /// </summary>
        private void BtnAceptarAvisosPrivaciadad_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BtnAceptarAvisosPrivaciadad.IsChecked == true)
            {
                if (BtnAceptarTerminosCodiciones.IsChecked == true)
                {
                    if (BtnContratoServico.IsChecked == true)
                    {
                        if (BtnAceptarTodo.IsChecked == false)
                        {
                            if (BtnAceptarTodo.IsChecked == false) { BtnAceptarTodo.IsChecked = true; }
                            btnAccept.IsVisible = true;
                        }
                    }                  
                }
            }

            // Unticking this box while accept-all is ticked hides the button and unticks
            // accept-all. In the accept-all handler this box is now false, so its else-if fails
            // and the other two stay ticked. For example, with all three ticked, unticking privacy
            // leaves the services and terms boxes ticked and accept-all unticked.
            if (BtnAceptarAvisosPrivaciadad.IsChecked == false)
            {
                if (BtnAceptarTodo.IsChecked == true)
                {
                    btnAccept.IsVisible = false;
                    if (BtnAceptarTodo.IsChecked == true) { BtnAceptarTodo.IsChecked = false; }
                }
            }
        }

        /// <summary>
        /// This is the same logic as the privacy handler, but here the terms box is the one whose
        /// untick clears accept-all.
        /// </summary>
        private void BtnAceptarTerminosCodiciones_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BtnAceptarAvisosPrivaciadad.IsChecked == true)
            {
                if (BtnAceptarTerminosCodiciones.IsChecked == true)
                {
                    if (BtnContratoServico.IsChecked == true)
                    {
                        if (BtnAceptarTodo.IsChecked == false)
                        {
                            if (BtnAceptarTodo.IsChecked == false) { BtnAceptarTodo.IsChecked = true; }
                            btnAccept.IsVisible = true;
                        }
                    }
                }
            }

            if (BtnAceptarTerminosCodiciones.IsChecked == false)
            {
                if (BtnAceptarTodo.IsChecked == true)
                {
                    btnAccept.IsVisible = false;
                    if (BtnAceptarTodo.IsChecked == true) { BtnAceptarTodo.IsChecked = false; }
                }
            }
        }

        /// <summary>
        /// This is the same logic again, with the service-contract box as the one whose untick
        /// clears accept-all.
        /// </summary>
        private void BtnContratoServico_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BtnAceptarAvisosPrivaciadad.IsChecked == true)
            {
                if (BtnAceptarTerminosCodiciones.IsChecked == true)
                {
                    if (BtnContratoServico.IsChecked == true)
                    {
                        if (BtnAceptarTodo.IsChecked == false) 
                        { 
                            if (BtnAceptarTodo.IsChecked == false) { BtnAceptarTodo.IsChecked = true; }
                            btnAccept.IsVisible = true;
                        }
                    }
                }
            }

            if (BtnContratoServico.IsChecked == false)
            {
                if (BtnAceptarTodo.IsChecked == true)
                {
                    btnAccept.IsVisible = false;
                    if (BtnAceptarTodo.IsChecked == true) { BtnAceptarTodo.IsChecked = false; }
                }
            }
        }

        /// <summary>
        /// Opens the comments popup and sets StaysOpen. Nothing on this page closes it.
        /// </summary>
        private void MainLabelNavigation_OnClicked(object sender, EventArgs e)
        {
            popUpComentarios.IsOpen = true;
            popUpComentarios.StaysOpen = true;            
        }
    }
}
