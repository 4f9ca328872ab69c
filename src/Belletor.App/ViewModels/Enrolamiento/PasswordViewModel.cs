/*
 * Handles the PIN step of enrolment or a later PIN change. The user types Pin and PinConfirm, and
 * both commands validate them the same way before sending. ContinuarClicked posts the PIN, keeps
 * it in Settings.Password for a new registration and moves to the next enrolment screen, while
 * EditarClicked sends it with PUT and returns to the previous page. Configuracion supplies the
 * user and holder ids for the server calls, and Operacion picks the title and whether the PIN is
 * stored locally.
 */
using Belletor.App.Entities;
using Belletor.App.Helpers;
using Belletor.App.Models.Enrolamiento;
using System;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Enrolamiento
{
    public class PasswordViewModel : BaseViewModel
    {
        /// <summary>
        /// Only Pin's length and its equality with PinConfirm are checked in this class.
        /// </summary>
        string pin;
        public string Pin
        {
            get { return pin; }
            set
            {
                pin = value;
                OnPropertyChanged("Pin");
            }
        }

        string pinConfirm;
        public string PinConfirm
        {
            get { return pinConfirm; }
            set
            {
                pinConfirm = value;
                OnPropertyChanged("PinConfirm");
            }
        }

        ClienteConfiguracion configuracion;
        public ClienteConfiguracion Configuracion
        {
            get { return configuracion; }
            set
            {
                configuracion = value;
                OnPropertyChanged("Configuracion");
            }
        }

        Operacion operacion;
        public Operacion Operacion
        {
            get { return operacion; }
            set
            {
                operacion = value;
                OnPropertyChanged("Operacion");
            }
        }

        public Command AtrasCommand { get; set; }
        public Command ContinuarCommand { get; set; }
        public Command EditarCommand { get; set; }

        public PasswordViewModel(INavigation navigation, ClienteConfiguracion configuracion, Operacion operacion)
        {
            // Alta gets an app-specific registration title; any other operation is treated as a
            // PIN change.
            Title = operacion == Operacion.Alta ? Settings.Aplicacion == Aplicacion.Belletor ? "Regístrate en Belletor" : "Regístrate en PrinoTec" : "Cambio de Pin de Seguridad";
            Navigation = navigation;
            Configuracion = configuracion;
            Operacion = operacion;

            AtrasCommand = new Command(AtrasClicked);
            ContinuarCommand = new Command(ContinuarClicked);
            EditarCommand = new Command(EditarClicked);
        }

        /// <summary>
        /// Checks run in order: a Pin that is null, empty or shorter than four characters fails
        /// first, then any difference from PinConfirm. For example, "123" stops at the length
        /// check, and "1234" against "1243" stops at the match check; lengths above four are not
        /// rejected here.
        /// </summary>
        async void ContinuarClicked(object obj)
        {
            IsBusy = true;

            if (string.IsNullOrEmpty(Pin) || Pin.Length < 4)
            {
                await App.Current.MainPage.DisplayAlert("Error", "Los 4 dígitos son requeridos.", "OK");
                IsBusy = false;
                return;
            }

            if (Pin != PinConfirm)
            {
                await App.Current.MainPage.DisplayAlert("Error", "El PIN y la confirmación del PIN no coinciden.", "OK");
                IsBusy = false;
                return;
            }

            PasswordModel passwordModel = new PasswordModel();
            var result = await passwordModel.PostAsync(Configuracion.IdUser, Configuracion.IdHolder, Pin);

            // IsBusy below is cleared once this block is queued, before the alert or navigation
            // inside it runs.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    // The PIN is kept in Settings.Password only on Alta and only after the server
                    // accepts it; a successful post for any other operation advances without
                    // storing it.
                    if (operacion == Operacion.Alta)
                    {
                        Settings.Password = Pin;
                    }

                    FlujoEnrolamiento flujoEnrolamiento = new FlujoEnrolamiento();
                    flujoEnrolamiento.SiguientePantalla(Navigation, configuracion, typeof(Views.Enrolamiento.PasswordPage));
                }
            });

            IsBusy = false;
        }

        async void AtrasClicked(object obj)
        {
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Runs the same checks as ContinuarClicked, but updates the PIN with PUT and never writes
        /// it to Settings.Password. On success it awaits a confirmation alert and then pops back,
        /// instead of advancing the enrolment flow.
        /// </summary>
        async void EditarClicked(object obj)
        {
            IsBusy = true;

            if (string.IsNullOrEmpty(Pin) || Pin.Length < 4)
            {
                await App.Current.MainPage.DisplayAlert("Error", "Los 4 dígitos son requeridos.", "OK");
                IsBusy = false;
                return;
            }

            if (Pin != PinConfirm)
            {
                await App.Current.MainPage.DisplayAlert("Error", "El PIN y la confirmación del PIN no coinciden.", "OK");
                IsBusy = false;
                return;
            }

            PasswordModel passwordModel = new PasswordModel();
            var result = await passwordModel.PutAsync(Configuracion.IdUser, Configuracion.IdHolder, Pin);

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert("Información", "La información se guardó correctamente.", "OK");
                    await Navigation.PopAsync();
                }
            });

            IsBusy = false;
        }
    }
}
