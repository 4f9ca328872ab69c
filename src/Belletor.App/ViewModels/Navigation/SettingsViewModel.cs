/*
 * Backs the settings menu: the constructor wires one command per option and builds the version
 * text, and BuscarInformacionCliente loads the client's ClienteConfiguracion for the ids in
 * Settings. Every page option except AcercaDe does nothing while Configuracion is null. Each of
 * those handlers also searches both the modal and navigation stacks for a page of the same type,
 * and a tap does nothing when one is already open. INE, selfie, email and contract first check
 * their status in Configuracion.DatosValidados, and most pages open in Edicion mode. Logout asks
 * for confirmation, calls LoginModel.LogOutAsync and then raises CerrarSesion.
 */
using Belletor.App.Entities;
using Belletor.App.Models;
using Belletor.App.Models.Cliente;
using Belletor.App.Models.Enrolamiento;
using Belletor.App.Views.Cliente;
using Belletor.App.Views.Common;
using Belletor.App.Views.Enrolamiento;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Belletor.App.ViewModels.Navigation
{
    [Preserve(AllMembers = true)]
    public class SettingsViewModel : BaseViewModel
    {
        /// <summary>
        /// Set once by the constructor; every handler checks and pushes through this instance.
        /// </summary>
        INavigation Navigation;
        ClienteConfiguracion configuracion;
        string version;

        /// <summary>
        /// Raised by OnCerrarSesion only after the user confirms and LogOutAsync finishes; the
        /// subscriber decides what follows logout.
        /// </summary>
        public event EventHandler CerrarSesion;

        public string Version
        {
            get { return version; }
            set
            {
                version = value;
                OnPropertyChanged(nameof(Version));
            }
        }

        public SettingsViewModel(INavigation navigation)
        {
            Navigation = navigation;
            CerrarSesionCommand = new Command(CerrarSesionTapped);
            DatosPersonalesCommand = new Command(DatosPersonalesTapped);
            // AcercaDeTapped takes no parameter, so this uses the Command overload that wraps a
            // parameterless Action.
            AcercaDeCommand = new Command(AcercaDeTapped);
            ValidacionDatosCommand = new Command(ValidacionDatosTapped);
            CorreoCommand = new Command(CorreoTapped);
            IneCommand = new Command(IneTapped);
            SelfieCommand = new Command(SelfieTapped);
            PasaporteCommand = new Command(PasaporteTapped);
            DomicilioCommand = new Command(DomicilioTapped);
            IngresosCommand = new Command(IngresosTapped);
            ContratoCommand = new Command(ContratoTapped);
            FirmaCommand = new Command(FirmaTapped);
            ContraseñaCommand = new Command(ContraseñaTapped);
            // The parts are joined with no separator: version "1.4" and Ambiente "D" give "v.
            // 1.4D".
            Version = "v. " + VersionTracking.CurrentVersion + Settings.Ambiente;
        }

        public ClienteConfiguracion Configuracion
        {
            get { return configuracion; }
            set
            {
                configuracion = value;
                OnPropertyChanged(nameof(Configuracion));
            }
        }

        public Command DatosPersonalesCommand { get; set; }
        public Command AcercaDeCommand { get; set; }
        public Command CerrarSesionCommand { get; set; }
        public Command ValidacionDatosCommand { get; set; }
        public Command CorreoCommand { get; set; }
        public Command IneCommand { get; set; }
        public Command SelfieCommand { get; set; }
        public Command PasaporteCommand { get; set; }
        public Command DomicilioCommand { get; set; }
        public Command IngresosCommand { get; set; }
        public Command ContratoCommand { get; set; }
        public Command FirmaCommand { get; set; }
        public Command ContraseñaCommand { get; set; }

        private async void CerrarSesionTapped(object obj)
        {
            // Only the "Si" answer, for which DisplayAlert returns true, logs out; "No" leaves the
            // session as it is.
            if (await Application.Current.MainPage.DisplayAlert("Cerrar Sesión", "Está seguro qué deseas cerrar sesión", "Si", "No"))
            {
                LoginModel login = new LoginModel();
                await login.LogOutAsync();

                OnCerrarSesion();
            }
        }

        private void AcercaDeTapped()
        {
            // Opens without a Configuracion or duplicate check, and the push is not awaited.
            Navigation.PushAsync(new AcercaDePage());
        }

        private void DatosPersonalesTapped(object obj)
        {
            if (Configuracion == null) return;
            // The All test is true only when no page of this type is on the stack, so the negation
            // stops the tap when one is already there; an empty stack passes.
            if (!Navigation.ModalStack.All(x => x.GetType() != typeof(DatosPersonalesPage)))
            {
                return;
            }
            // The navigation stack is checked as well, so the page is pushed only if neither stack
            // holds one.
            if (!Navigation.NavigationStack.All(x => x.GetType() != typeof(DatosPersonalesPage)))
            {
                return;
            }

			Navigation.PushAsync(new DatosPersonalesPage(Configuracion, Operacion.Edicion));
		}

        private void ValidacionDatosTapped(object obj)
        {
            if (Configuracion == null) return;
            if (!Navigation.ModalStack.All(x => x.GetType() != typeof(ValidacionDatosPage)))
            {
                return;
            }
            if (!Navigation.NavigationStack.All(x => x.GetType() != typeof(ValidacionDatosPage)))
            {
                return;
            }

            // Uses the same guard order as DatosPersonalesTapped: Configuracion must be loaded,
            // then no ValidacionDatosPage may be on either stack.
            Navigation.PushAsync(new ValidacionDatosPage(Configuracion, Operacion.Edicion));
        }

        private async void CorreoTapped(object obj)
        {
            // Reads Configuracion.DatosValidados, so it needs BuscarInformacionCliente to have set
            // Configuracion; until then (or after a failed load) no option opens. Status 4 means
            // already validated, and no page opens.
            if (Configuracion == null) return;
            if(Configuracion.DatosValidados.Email == EstatusValidacion.Validado)
            {
                await Application.Current.MainPage.DisplayAlert("Información", "El correo electrónico ya se encuentra validado", "Ok");
                return;
            }

			if (!Navigation.ModalStack.All(x => x.GetType() != typeof(CorreoPage)))
			{
				return;
			}

			if (!Navigation.NavigationStack.All(x => x.GetType() != typeof(CorreoPage)))
			{
				return;
			}

			// Reached only when the email is not yet validated and no CorreoPage is open.
			Navigation.PushAsync(new CorreoPage(Configuracion, Operacion.Edicion));
		}

        private async void IneTapped(object obj)
        {
            if (Configuracion == null) return;

            // An INE that is still being validated only shows a notice, and nothing opens.
            if (Configuracion.DatosValidados.Ine == EstatusValidacion.EnProcesoValidacion)
            {
                await Application.Current.MainPage.DisplayAlert("Información", "Estamos validanto tu INE, te notificaremos en cuanto finalice el proceso.", "Ok");
                return;
            }

            // Any remaining status besides Incorrecto, including Validado, asks whether to update;
            // only an Incorrecto INE opens with no question, and NO ends the tap.
            if(Configuracion.DatosValidados.Ine != EstatusValidacion.Incorrecto)
            {
                if (!await Application.Current.MainPage.DisplayAlert("Pregunta", "Tu INE ya se encuentra validada, ¿Deseas actualizarla?.", "SI", "NO"))
                {
                    return;
                }
            }

			if (!Navigation.ModalStack.All(x => x.GetType() != typeof(InePage)))
			{
				return;
			}

			if (!Navigation.NavigationStack.All(x => x.GetType() != typeof(InePage)))
			{
				return;
			}

			await Navigation.PushAsync(new InePage(Configuracion, Operacion.Edicion));
		}

        private async void SelfieTapped(object obj)
        {
            if (Configuracion == null) return;
            // Applies the same three-way status logic as IneTapped to the selfie.
            if (Configuracion.DatosValidados.Selfie == EstatusValidacion.EnProcesoValidacion)
            {
                await Application.Current.MainPage.DisplayAlert("Información", "Estamos validanto tu Selfie, te notificaremos en cuanto finalice el proceso.", "Ok");
                return;
            }

			if (Configuracion.DatosValidados.Selfie != EstatusValidacion.Incorrecto)
			{
				if (!await Application.Current.MainPage.DisplayAlert("Pregunta", "Tu Selfie ya se encuentra validada, ¿Deseas actualizarla?.", "SI", "NO"))
				{
					return;
				}
			}

			if (!Navigation.ModalStack.All(x => x.GetType() != typeof(SelfiePage)))
			{
				return;
			}

			if (!Navigation.NavigationStack.All(x => x.GetType() != typeof(SelfiePage)))
			{
				return;
			}

			// This push is awaited, unlike the pushes in the non-async handlers.
			await Navigation.PushAsync(new SelfiePage(Configuracion, Operacion.Edicion));
		}

        private void PasaporteTapped(object obj)
        {
            // Passport, address proof, income proof and password open with no status check, only
            // the loaded-configuration and duplicate guards.
            if (Configuracion == null) return;
			if (!Navigation.ModalStack.All(x => x.GetType() != typeof(PasaportePage)))
			{
				return;
			}

			if (!Navigation.NavigationStack.All(x => x.GetType() != typeof(PasaportePage)))
			{
				return;
			}

			Navigation.PushAsync(new PasaportePage(Configuracion, Operacion.Edicion));
		}

        private void DomicilioTapped(object obj)
        {
            if (Configuracion == null) return;
			if (!Navigation.ModalStack.All(x => x.GetType() != typeof(ComprobanteDomicilioPage)))
			{
				return;
			}

			if (!Navigation.NavigationStack.All(x => x.GetType() != typeof(ComprobanteDomicilioPage)))
			{
				return;
			}

			Navigation.PushAsync(new ComprobanteDomicilioPage(Configuracion, Operacion.Edicion));
		}

        private void IngresosTapped(object obj)
        {
            if (Configuracion == null) return;
			if (!Navigation.ModalStack.All(x => x.GetType() != typeof(ComprobanteIngresosPage)))
			{
				return;
			}

			if (!Navigation.NavigationStack.All(x => x.GetType() != typeof(ComprobanteIngresosPage)))
			{
				return;
			}

			Navigation.PushAsync(new ComprobanteIngresosPage(Configuracion, Operacion.Edicion));
		}

        private async void ContratoTapped(object obj)
        {
            if (Configuracion == null) return;
            // Only a Validado contract opens; every other status gets a "not available yet"
            // notice.
            if (Configuracion.DatosValidados.Contrato != EstatusValidacion.Validado)
            {
                await Application.Current.MainPage.DisplayAlert("Información", "El contrato aún no se encuentra disponible, intentarlo más tarde", "Ok");
                return;
            }

            if (!Navigation.ModalStack.All(x => x.GetType() != typeof(ContratoConsultaPage)))
            {
                return;
            }

            if (!Navigation.NavigationStack.All(x => x.GetType() != typeof(ContratoConsultaPage)))
            {
                return;
            }

            // ContratoConsultaPage takes no Operacion, unlike the other pages opened here.
            await Navigation.PushAsync(new ContratoConsultaPage(Configuracion));
        }

        private async void FirmaTapped(object obj)
        {
            if (Configuracion == null) return;
            if (!Navigation.ModalStack.All(x => x.GetType() != typeof(FirmaPage)))
            {
                return;
            }

            if (!Navigation.NavigationStack.All(x => x.GetType() != typeof(FirmaPage)))
            {
                return;
            }

			// The extra true asks for an animated push.
			await Navigation.PushAsync(new FirmaPage(Configuracion, Operacion.Edicion), true);
		}

        private void ContraseñaTapped(object obj)
        {
            if (Configuracion == null) return;
			if (!Navigation.ModalStack.All(x => x.GetType() != typeof(PasswordPage)))
			{
				return;
			}

			if (!Navigation.NavigationStack.All(x => x.GetType() != typeof(PasswordPage)))
			{
				return;
			}

			Navigation.PushAsync(new PasswordPage(Configuracion, Operacion.Edicion));
		}

        protected virtual void OnCerrarSesion()
        {
            // The null-conditional call makes a logout with no subscriber a no-op.
            CerrarSesion?.Invoke(this, EventArgs.Empty);
        }

        public async void BuscarInformacionCliente()
        {
            // Skips the call while IsBusy is set, for example by a load already running, so
            // overlapping taps don't send two requests.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            
            // Uses the ids stored in Settings rather than the current Configuracion, so it also
            // works for the first load.
            var result = await new ConfiguracionModel().GetAsync(Convert.ToInt64(Settings.IdUser), Convert.ToInt64(Settings.IdHolder));
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    // The server result's Modalidad is overwritten with the local Settings value
                    // before it is stored.
                    result.Result.Modalidad = (Modalidad)Settings.Modalidad;
                    Configuracion = result.Result;
                    // Raises a second change notice after the setter's own one.
                    OnPropertyChanged(nameof(Configuracion));
                }
            });
            // Cleared as soon as the UI update is queued, so Configuracion may still be null for a
            // moment afterwards.
            IsBusy = false;
        }
    }
}
