/*
 * Shows and saves the client's personal data, either during enrolment or later when editing. The
 * constructor sets texts by mode, builds the commands, composes reviewer remarks and starts
 * Buscar. Buscar loads the bank and periodicity catalogs and the holder's data, then snapshots the
 * daily wage and periodicity. ContinuarClicked checks the RFC and CURP lengths, posts the data and
 * moves on, either to ValidacionDatosPage in Promotor mode or through FlujoEnrolamiento.
 * EditarClicked puts the data; if the wage or periodicity differs from the snapshot, it sends
 * "EditarCredito" instead of leaving the page. Both handlers rebuild Configuracion.Nombre from the
 * three name parts.
 */
using Belletor.App.Entities;
using Belletor.App.Helpers;
using Belletor.App.Models;
using Belletor.App.Models.Enrolamiento;
using Belletor.App.Views.Enrolamiento;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Enrolamiento {
    public class DatosPersonalesViewModel : BaseViewModel, INotifyPropertyChanged
    {

    #region Propiedades
    
    private DatosCliente userDatosPersonales;
    private ClienteConfiguracion configuracion;
    private bool displayPopUp;
    private Operacion operacion;
    /// <summary>
    /// Filled synchronously from CatalogosModel in Buscar, before the holder request starts.
    /// </summary>
    private List<Catalogo> bancos;
    private List<CatalogoPeriodicidad> periocid;
    private CatalogoPeriodicidad selectedPeriodicidad;
    private string observaciones;
    private bool hasObservaciones;

    private string infoLabelText;
    private string infoLabelText2;

    /// <summary>
    /// These hold the values as last loaded or saved, and EditarClicked compares against them to
    /// detect a change. Both stay null until Buscar succeeds.
    /// </summary>
    private decimal? savedSueldoDiario;
    private int? savedIdCatPeriodicidad;

    public DatosCliente UserDatosPersonales { get => userDatosPersonales; set { userDatosPersonales = value; OnPropertyChanged("UserDatosPersonales"); } }

    public bool DisplayPopUp {
      get { return displayPopUp; }
      set { displayPopUp = value; OnPropertyChanged("DisplayPopUp"); }
    }

    public ClienteConfiguracion Configuracion {
      get { return configuracion; }
      set { configuracion = value; OnPropertyChanged("Configuracion"); }
    }

        public Operacion Operacion { get => operacion; set { operacion = value; OnPropertyChanged("Operacion"); } }

        public List<Catalogo> Bancos { get => bancos; set { bancos = value; OnPropertyChanged("Bancos"); } }

        public List<CatalogoPeriodicidad> Periocidad { get => periocid; set { periocid = value; OnPropertyChanged("Periocidad"); } }
        public CatalogoPeriodicidad SelectedPeriodicidad { get => selectedPeriodicidad; set { selectedPeriodicidad = value; OnPropertyChanged("SelectedPeriodicidad"); } }

        public string Observaciones { get { return observaciones; } set { observaciones = value; OnPropertyChanged("Observaciones"); } }

        public bool HasObservaciones { get { return hasObservaciones; } set { hasObservaciones = value; OnPropertyChanged("HasObservaciones"); } }

        public string InfoLabelText { get { return infoLabelText; } set { infoLabelText = value; OnPropertyChanged("InfoLabelText"); } }
        public string InfoLabelText2 { get { return infoLabelText2; } set { infoLabelText2 = value; OnPropertyChanged("InfoLabelText2"); } }

        public Command InformacionIncorrectaCommand { get; set; }

        public Command ContinuarCommand { get; set; }
        public Command EditarCommand { get; set; }
        public Command CommandLlamar { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Buscar is async void and is started without await, so the constructor returns while the
        /// holder data is still loading. UserDatosPersonales stays null until then, which is why
        /// Continuar and Editar return early on null.
        /// </summary>
        public DatosPersonalesViewModel(INavigation navigation, ClienteConfiguracion configuracion, Operacion operacion)
        {
            SetTitle(operacion);
            // Cliente mode speaks to the user about their own data; any other mode uses operator
            // wording.
            InfoLabelText =  Settings.Modalidad == (int)Modalidad.Cliente ? "Revisa que tu información sea correcta" : "Ingresa los datos del cliente.";
            InfoLabelText2 =  Settings.Modalidad == (int)Modalidad.Cliente ? "¿Está correcta tu información?" : "¿Está correcta la información?";

            this.Navigation = navigation;
            Configuracion = configuracion;
            this.Operacion = operacion;
            InformacionIncorrectaCommand = new Command(InformacionIncorrectaClicked);
            ContinuarCommand = new Command(ContinuarClicked);
            EditarCommand = new Command(EditarClicked);
            CommandLlamar = new Command(LlamarClicked);
            GetObservaciones();
            Buscar();
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Bancos and Periocidad are set before the await, so the catalogs are available even if
        /// the holder request fails. On failure the method alerts and pops this page. IsBusy turns
        /// false right after the await, before the main-thread callback runs.
        /// </summary>
        private async void Buscar() {
            IsBusy = true;
            RegistroDatosPersonalesModel model = new RegistroDatosPersonalesModel();
            CatalogosModel catalogo = new CatalogosModel();
            Bancos = catalogo.GetBancos();
            Periocidad = catalogo.GetPeriocidad();
            var result = await model.GetAsyncHoler(Configuracion.IdUser, Configuracion.IdHolder);
            Device.BeginInvokeOnMainThread(async () => {
                if (result.Error) {
                    await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    await Navigation.PopAsync();
                } else {
                    UserDatosPersonales = result.Result;
                    // The snapshot is taken here, at load time, and again when a save changes it.
                    savedSueldoDiario = UserDatosPersonales.SueldoDiario;
                    savedIdCatPeriodicidad = UserDatosPersonales.IdCatPeriodicidad;
                }
            });
            IsBusy = false;
        }

        /// <summary>
        /// Appends one "&lt;strong&gt;label:&lt;/strong&gt; value&lt;br/&gt;" line for each
        /// non-blank remark, in a fixed order. For example, if only Rfc and Curp have remarks, the
        /// result is two lines, RFC first and then CURP. If every remark is blank, Observaciones
        /// stays empty and HasObservaciones is false.
        /// </summary>
        private async void GetObservaciones() {
            Observaciones = string.Empty;
            Observaciones += string.IsNullOrWhiteSpace(Configuracion.DatosValidadosObservaciones.ApellidoPaterno)
                          ? string.Empty
                          : "<strong>Apellido Paterno:</strong> " + Configuracion.DatosValidadosObservaciones.ApellidoPaterno + "<br/>";
            Observaciones += string.IsNullOrWhiteSpace(Configuracion.DatosValidadosObservaciones.ApellidoMaterno)
                        ? string.Empty
                        : "<strong>Apellido Materno:</strong> " + Configuracion.DatosValidadosObservaciones.ApellidoMaterno + "<br/>";
            Observaciones += string.IsNullOrWhiteSpace(Configuracion.DatosValidadosObservaciones.Nombre)
                        ? string.Empty
                        : "<strong>Nombre:</strong> " + Configuracion.DatosValidadosObservaciones.Nombre + "<br/>";
            Observaciones += string.IsNullOrWhiteSpace(Configuracion.DatosValidadosObservaciones.SueldoDiario)
                        ? string.Empty
                        : "<strong>Sueldo Diario:</strong> " + Configuracion.DatosValidadosObservaciones.SueldoDiario + "<br/>";
            Observaciones += string.IsNullOrWhiteSpace(Configuracion.DatosValidadosObservaciones.DiaPago)
                        ? string.Empty
                        : "<strong>Dia de Pago:</strong> " + Configuracion.DatosValidadosObservaciones.DiaPago + "<br/>";
            Observaciones += string.IsNullOrWhiteSpace(Configuracion.DatosValidadosObservaciones.DiaPago2)
                        ? string.Empty
                        : "<strong>Dia de Pago 2:</strong> " + Configuracion.DatosValidadosObservaciones.DiaPago2 + "<br/>";
            Observaciones += string.IsNullOrWhiteSpace(Configuracion.DatosValidadosObservaciones.FechaIngreso) 
                        ? string.Empty
                        : "<strong>Fecha de ingreso:</strong> " + Configuracion.DatosValidadosObservaciones.FechaIngreso + "<br/>";
            Observaciones += string.IsNullOrWhiteSpace(Configuracion.DatosValidadosObservaciones.Clabe)
                        ? string.Empty
                        : "<strong>Clabe:</strong> " + Configuracion.DatosValidadosObservaciones.Clabe + "<br/>";
            Observaciones += string.IsNullOrWhiteSpace(Configuracion.DatosValidadosObservaciones.Banco)
                         ? string.Empty
                         : "<strong>Banco:</strong> " + Configuracion.DatosValidadosObservaciones.Banco + "<br/>";
            Observaciones += string.IsNullOrWhiteSpace(Configuracion.DatosValidadosObservaciones.Rfc)
                         ? string.Empty
                         : "<strong>RFC:</strong> " + Configuracion.DatosValidadosObservaciones.Rfc + "<br/>";
            Observaciones += string.IsNullOrWhiteSpace(Configuracion.DatosValidadosObservaciones.Curp)
                        ? string.Empty
                        : "<strong>CURP:</strong> " + Configuracion.DatosValidadosObservaciones.Curp + "<br/>";
            Observaciones += string.IsNullOrWhiteSpace(Configuracion.DatosValidadosObservaciones.NumeroEmpleado)
                        ? string.Empty
                        : "<strong>Número de Empleado:</strong> " + Configuracion.DatosValidadosObservaciones.NumeroEmpleado + "<br/>";

            HasObservaciones = !string.IsNullOrEmpty(Observaciones);
        }


        /// <summary>
        /// Only sets DisplayPopUp to true; nothing in this class sets it back to false.
        /// </summary>
        private async void InformacionIncorrectaClicked(object obj) {
            DisplayPopUp = true;
        }

        /// <summary>
        /// The support number comes from the loaded data. If the data has not loaded yet, the null
        /// access happens inside the try, so it falls into the same catch and shows the same alert
        /// as a dialer failure.
        /// </summary>
        private async void LlamarClicked(object obj) {
            try {
                PhoneDialer.Open(userDatosPersonales.TelefonoSoporte);
            } catch (System.Exception) {
                await App.Current.MainPage.DisplayAlert("Imposible llamar", "No sé pudo abrir la aplicación de Teléfono.", "OK");
            }
        }

        private async void ContinuarClicked(object obj) {
            // Nothing to send until Buscar has loaded the data.
            if (UserDatosPersonales == null) return;
            IsBusy = true;

            // When present, the RFC must be exactly 13 characters; a null RFC passes. A
            // 12-character RFC or an empty string stops here.
            if(UserDatosPersonales.Rfc != null && UserDatosPersonales.Rfc.Length != 13) {
                await Application.Current.MainPage.DisplayAlert("Error", "El RFC no es valido", "OK");
                IsBusy = false;
                return;
            }

            // When present, the CURP must be exactly 18 characters; a null CURP passes.
            if (UserDatosPersonales.Curp != null && UserDatosPersonales.Curp.Length != 18) {
                await Application.Current.MainPage.DisplayAlert("Error", "El CURP no es valido", "OK");
                IsBusy = false;
                return;
            }

            RegistroDatosPersonalesModel model = new RegistroDatosPersonalesModel();
            // Joined with single spaces, so a null part becomes empty text. For example, with no
            // ApellidoMaterno the result is "Ana López " with a trailing space. It is assigned
            // before the post, so it stays changed even if the post fails.
            Configuracion.Nombre = UserDatosPersonales.Nombre + " "
                                + UserDatosPersonales.ApellidoPaterno + " "
                                + UserDatosPersonales.ApellidoMaterno;

           

            var result = await model.PostAsync(UserDatosPersonales);
            Device.BeginInvokeOnMainThread(async () => {
                if (result.Error) {
                    await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                } else {

                    if (Settings.Modalidad == (int)Modalidad.Promotor) {
                        // Promotor mode always opens ValidacionDatosPage as Alta, whatever this
                        // page's own Operacion is.
                        await Navigation.PushAsync(new ValidacionDatosPage(configuracion, Operacion.Alta));
                    } else {
                        FlujoEnrolamiento flujoEnrolamiento = new FlujoEnrolamiento();
                        flujoEnrolamiento.SiguientePantalla(this.Navigation, configuracion, typeof(DatosPersonalesPage));
                    }
                }
            });
            IsBusy = false;

        }

        /// <summary>
        /// Unlike ContinuarClicked, this handler saves with PutAsync and, on success, either
        /// notifies or leaves the page.
        /// </summary>
        private async void EditarClicked(object obj) {
            if (UserDatosPersonales == null) return;
            IsBusy = true;
            RegistroDatosPersonalesModel model = new RegistroDatosPersonalesModel();
            Configuracion.Nombre = UserDatosPersonales.Nombre + " "
                                 + UserDatosPersonales.ApellidoPaterno + " "
                                 + UserDatosPersonales.ApellidoMaterno;

            var result = await model.PutAsync(UserDatosPersonales);
            Device.BeginInvokeOnMainThread(async () => {
                if (result.Error) {
                    await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                } else {
                    await App.Current.MainPage.DisplayAlert("Información", "La información se guardó correctamente.", "OK");

                    // Nullable comparison, so null against a value also counts as a change.
                    // Example: the data loaded with SueldoDiario 350 and periodicity 2, and the
                    // user saves 400. The snapshot becomes 400/2, "EditarCredito" is sent to
                    // subscribers and the page stays. Saving again with no further change pops the
                    // page.
                    if (savedSueldoDiario != UserDatosPersonales.SueldoDiario || savedIdCatPeriodicidad != UserDatosPersonales.IdCatPeriodicidad) {
                        savedSueldoDiario = UserDatosPersonales.SueldoDiario;
                        savedIdCatPeriodicidad = UserDatosPersonales.IdCatPeriodicidad;
                        MessagingCenter.Send(this, "EditarCredito");
                    } else {
                        await Navigation.PopAsync();
                    }
                }
            });

            IsBusy = false;
        }


        /// <summary>
        /// Promotor mode gets "Registrar Cliente" in Alta, and Cliente mode in Alta gets a sign-up
        /// title naming the app. Other operations get "Datos del Cliente" in Promotor mode and
        /// "Datos Personales" otherwise.
        /// </summary>
        private void SetTitle(Operacion operacion) {
            if (Settings.Modalidad == (int)Modalidad.Promotor) {
                if (operacion == Operacion.Alta) {
                    Title = "Registrar Cliente";
                } else {
                    Title = "Datos del Cliente";
                }
            } else {

                if (operacion == Operacion.Alta) {
                    if (Settings.Aplicacion == Aplicacion.Belletor) {
                        Title = "Regístrate en Belletor";
                    } else {
                        Title = "Regístrate en PrinoTec";
                    }
                } else {
                    Title = "Datos Personales";
                }
            }
        }
        #endregion
       
    }
}
