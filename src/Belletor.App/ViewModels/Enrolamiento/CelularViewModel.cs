/*
 * Runs the phone-number step of enrollment in two calls that must happen in order. EnviarCommand
 * checks that Celular is exactly ten digits and posts it with the user and holder ids from
 * Configuracion, and only a successful post makes the code entry visible. ContinuarCommand then
 * puts the number and the received Codigo, and on success asks FlujoEnrolamiento for the screen
 * after CelularPage. The constructor sets the title and prompt from Settings.Modalidad and the
 * operation, and AtrasCommand just pops the page. Server results are handled on the main thread,
 * with an alert on error.
 */
using Belletor.App.Entities;
using Belletor.App.Helpers;
using Belletor.App.Models.Enrolamiento;
using Belletor.App.Views.Enrolamiento;
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Enrolamiento
{
    public class CelularViewModel : BaseViewModel
    {
        ClienteConfiguracion configuracion;
        Operacion operacion;
        string celular;
        /// <summary>
        /// Bound to the code entry's visibility; it is false from construction and at the start of
        /// each send, and becomes true only when PostAsync reports no error.
        /// </summary>
        bool isVisibleCodigo;
        string codigo;
        string ingresaCelularLabel;

        #region Properties
        public string Celular
        {
            get { return celular; }
            set
            {
                celular = value;
                OnPropertyChanged(nameof(Celular));
            }
        }
        public string Codigo
        {
            get { return codigo; }
            set
            {
                codigo = value;
                OnPropertyChanged(nameof(Codigo));
            }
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
        public Operacion Operacion
        {
            get { return operacion; }
            set
            {
                operacion = value;
                OnPropertyChanged(nameof(Operacion));
            }
        }

        public bool IsVisibleCodigo
        {
            get { return isVisibleCodigo; }
            set
            {
                isVisibleCodigo = value;
                OnPropertyChanged(nameof(IsVisibleCodigo));
            }
        }

        public string IngresaCelularLabel
        {
            get { return ingresaCelularLabel; }
            set
            {
                ingresaCelularLabel = value;
                OnPropertyChanged(nameof(IngresaCelularLabel));
            }
        }

        #endregion

        #region Commands

        public Command EnviarCommand { get; set; }

        public Command AtrasCommand { get; set; }

        public Command ContinuarCommand { get; set; }

        #endregion

        public CelularViewModel(INavigation navigation, ClienteConfiguracion configuracion, Operacion operacion)
        {
            // SetTitle reads only Settings and its parameter, so it can run before Configuracion
            // and Navigation are assigned.
            SetTitle(operacion);
            // Promotor mode uses impersonal wording, and every other mode addresses the user.
            if(Settings.Modalidad == (int)Modalidad.Promotor)
            {
                IngresaCelularLabel = "Ingresa el número de celular";

            }
            else
            {
                IngresaCelularLabel = "Ingresa tu número de celular";
            }
            Navigation = navigation;
            Configuracion = configuracion;
            AtrasCommand = new Command(AtrasClicked);
            ContinuarCommand = new Command(ContinuarClicked);
            EnviarCommand = new Command(EnviarClicked);
            // Hides the code entry until a number has been sent successfully.
            IsVisibleCodigo = false;
        }

        private async void EnviarClicked(object obj)
        {
            IsBusy = true;
            // Hiding the code first means a resend leaves it hidden until the new post succeeds.
            IsVisibleCodigo = false;

            CelularModel model = new CelularModel();
            // Only null is caught here; an empty or partial entry reaches the regex and gets the
            // second message.
            if(Celular == null)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Debe ingresar un numero de telefono", "OK");
                IsBusy = false;
                return;
            }


            // Accepts only a string of exactly ten digits: "0123456789" passes, while "012345678"
            // (nine digits) or "01 2345 6789" fails.
            var regex = new Regex(@"^(\d{10,10}|\d{10,10})$");
            if (!regex.IsMatch(Celular))
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Debe ingresar un numero de telefono correcto", "OK");
                IsBusy = false;
                return;
            }

            // Reached only after both checks pass; the result's Error and ErrorDescription decide
            // what the UI shows.
            var result = await model.PostAsync(Configuracion.IdUser, Configuracion.IdHolder, Celular);

            // The alert and the visibility change go through the main thread because they touch
            // the UI.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if(result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    IsVisibleCodigo = true;
                }
            });
            // Cleared right after the UI work is queued, so it can turn false before the error
            // alert is dismissed.
            IsBusy = false;
        }

        private async void ContinuarClicked(object obj)
        {
            IsBusy = true;

            CelularModel model = new CelularModel();
            // Sends Celular and Codigo as they are bound, and the server's answer alone decides
            // whether the flow moves on.
            var result = await model.PutAsync(Configuracion.IdUser, Configuracion.IdHolder, Celular, Codigo);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    FlujoEnrolamiento flujo = new FlujoEnrolamiento();
                    // Passing typeof(CelularPage) tells the flow which screen is current so it can
                    // choose the following one.
                    flujo.SiguientePantalla(Navigation, configuracion, typeof(CelularPage));
                }
            });

            IsBusy = false;
        }

        private async void AtrasClicked(object obj)
        {
            // Goes back by popping this page off the navigation stack.
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Promotor titles ignore the app. Otherwise registration names Belletor or PrinoTec by
        /// Settings.Aplicacion, and editing shows "Celular".
        /// </summary>
        void SetTitle(Operacion operacion)
        {
            if (Settings.Modalidad == (int)Modalidad.Promotor)
            {
                if (operacion == Operacion.Alta)
                {
                    Title = "Registrar Cliente";
                }

                else
                {
                    Title = "Celular";
                }
            }
            else
            {
                if (operacion == Operacion.Alta)
                {
                    if (Settings.Aplicacion == Aplicacion.Belletor)
                    {
                        Title = "Regístrate en Belletor";
                    }
                    else
                    {
                        Title = "Regístrate en PrinoTec";
                    }
                }
                else
                {
                    Title = "Celular";
                }
            }
        }
    }
}
