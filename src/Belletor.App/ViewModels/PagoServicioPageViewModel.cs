/*
 * Validates a service payment form and posts it as a SolicitudPagoServicio with the user's PIN.
 * The checks run in a fixed order: service, reference, amount, then PIN. The first failure shows
 * its alert and stops, and every exit clears IsBusy. Holder and user ids come from Settings, not
 * from the page. On success a confirmation is shown and the page is popped; on failure the
 * server's message is shown and the form keeps its values, except the PIN, which is always cleared
 * before the request.
 */
using Belletor.App.Entities;
using Belletor.App.Models.ProductoFinanciero;
using System;
using Xamarin.Forms;

namespace Belletor.App.ViewModels
{
    /// <summary>
    /// View model for the service payment screen: the service, its reference and the amount are
    /// sent with the PIN. Created by the page's XAML, so the page sets Navigation.
    /// </summary>
    public class PagoServicioPageViewModel : BaseViewModel
    {
        string servicio;
        public string Servicio
        {
            get => servicio;
            set
            {
                servicio = value;
                OnPropertyChanged(nameof(Servicio));
            }
        }

        string referencia;
        public string Referencia
        {
            get => referencia;
            set
            {
                referencia = value;
                OnPropertyChanged(nameof(Referencia));
            }
        }

        decimal monto;
        public decimal Monto
        {
            get => monto;
            set
            {
                monto = value;
                OnPropertyChanged(nameof(Monto));
            }
        }

        string password;
        public string Password
        {
            get => password;
            set
            {
                password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        /// <summary>
        /// Bound to the PIN popup's visibility; it is set to false before the request is sent.
        /// </summary>
        bool displayPopUpPin;
        public bool DisplayPopUpPin
        {
            get => displayPopUpPin;
            set
            {
                displayPopUpPin = value;
                OnPropertyChanged(nameof(DisplayPopUpPin));
            }
        }

        public Command SolicitarPagoServicioCommand { get; set; }

        public PagoServicioPageViewModel()
        {
            SolicitarPagoServicioCommand = new Command(SolicitarPagoServicio);
        }

        private async void SolicitarPagoServicio()
        {
            // IsBusy is set before validation and reset on every early return, as well as in the
            // final callback.
            IsBusy = true;

            if (string.IsNullOrWhiteSpace(Servicio))
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Debes ingresar el servicio", "Ok");
                IsBusy = false;
                return;
            }

            if (string.IsNullOrWhiteSpace(Referencia))
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Debes ingresar la referencia", "Ok");
                IsBusy = false;
                return;
            }

            // Zero and negative amounts are rejected, e.g. 0 or -10.
            if (Monto <= 0)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "El monto debe ser mayor a 0", "Ok");
                IsBusy = false;
                return;
            }

            // Uses IsNullOrEmpty rather than IsNullOrWhiteSpace, so only a null or empty PIN is
            // rejected here.
            if (string.IsNullOrEmpty(Password))
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Debe ingresar su pin.", "Ok");
                IsBusy = false;
                return;
            }

            // Built before Password is cleared, so Pin keeps the entered value. The ids are parsed
            // from the strings in Settings, and IdModalidadAsignacion marks the request as a
            // service payment.
            var item = new SolicitudPagoServicio
            {
                IdHolder = long.Parse(Settings.IdHolder),
                IdUser = long.Parse(Settings.IdUser),
                IdModalidadAsignacion = ModalidadAsignacion.PagoServicios,
                Servicio = Servicio,
                Referencia = Referencia,
                Monto = Monto,
                Pin = Password
            };

            // As in the other products, the PIN popup closes and the PIN is cleared before the post.
            DisplayPopUpPin = false;
            Password = string.Empty;

            var response = await new PagoServicioModel().PostAsync(item);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (response.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", response.ErrorDescription, "Ok");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Correcto", "Tu pago de servicio se realizó con éxito." + Environment.NewLine + "Puedes revisar el resumen de la operación en la sección \"Movimientos\".", "Ok");
                    // Returns to the previous page only after the confirmation is dismissed.
                    await Navigation.PopAsync(true);
                }
                IsBusy = false;
            });
        }
    }
}
