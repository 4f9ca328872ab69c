/*
 * Shows a client's stored personal data for review during enrolment, together with any
 * observations recorded against that data, and lets the user confirm it or save corrections. The
 * constructor sets the title and commands, builds the observation text from the configuration, and
 * then starts Buscar. Buscar loads the catalogs and the client record, and calls BuscarColonia
 * when a postal code is present. That method fills the colonia list and derives Estado and
 * Municipio from it. Both continue and edit send DatosCliente to the server. Each result is
 * applied on the main thread before the app advances in the enrolment flow or goes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belletor.App.Entities;
using Belletor.App.Helpers;
using Belletor.App.Models;
using Belletor.App.Models.Enrolamiento;
using Belletor.App.Views.Enrolamiento;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Enrolamiento
{
    public class ValidacionDatosViewModel : BaseViewModel
    {
        /// <summary>
        /// Client record loaded by Buscar; BuscarColonia writes SelectedColonia into it, and both
        /// commands send it to the server as it stands.
        /// </summary>
        private DatosCliente datosCliente;
        private ClienteConfiguracion configuracion;
        private Operacion operacion;
        private List<Catalogo> paises;
        private List<CatColonia> colonias;
        /// <summary>
        /// Estado and Municipio are derived from the colonia list rather than edited, and are reset
        /// to empty when the colonia lookup fails.
        /// </summary>
        private string estado;
        private string municipio;
        private List<Catalogo> estadoCivil;
        private List<Genero> generos;
        /// <summary>
        /// HTML fragment built by GetObservaciones; HasObservaciones is derived from it.
        /// </summary>
        private string observaciones;
        private bool hasObservaciones;

        public DatosCliente DatosCliente
        {
            get { return datosCliente; }
            set
            {
                datosCliente = value;
                OnPropertyChanged(nameof(DatosCliente));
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
        public List<Catalogo> EstadoCivil
        {
            get { return estadoCivil; }
            set
            {
                estadoCivil = value;
                OnPropertyChanged(nameof(EstadoCivil));
            }
        }
        public List<Genero> Generos
        {
            get { return generos; }
            set
            {
                generos = value;
                OnPropertyChanged(nameof(Generos));
            }
        }
        public List<Catalogo> Paises
        {
            get { return paises; }
            set
            {
                paises = value;
                OnPropertyChanged(nameof(Paises));
            }
        }
        public List<CatColonia> Colonias
        {
            get { return colonias; }
            set
            {
                colonias = value;
                OnPropertyChanged(nameof(Colonias));
            }
        }
        public string Estado
        {
            get { return estado; }
            set
            {
                estado = value;
                OnPropertyChanged(nameof(Estado));
            }
        }
        public string Municipio
        {
            get { return municipio; }
            set
            {
                municipio = value;
                OnPropertyChanged(nameof(Municipio));
            }
        }
        public string Observaciones
        {
            get { return observaciones; }
            set
            {
                observaciones = value;
                OnPropertyChanged(nameof(Observaciones));
            }
        }
        public bool HasObservaciones
        {
            get { return hasObservaciones; }
            set
            {
                hasObservaciones = value;
                OnPropertyChanged(nameof(HasObservaciones));
            }
        }
        public Command AtrasCommand { get; set; }
        public Command ContinuarCommand { get; set; }
        public Command EditarCommand { get; set; }

        /// <summary>
        /// Order matters: GetObservaciones and Buscar read this.Configuracion, so both must run
        /// after it is assigned. Buscar is async void, so the constructor returns before any data
        /// has arrived.
        /// </summary>
        public ValidacionDatosViewModel(INavigation navigation, ClienteConfiguracion configuracion, Operacion operacion)
        {
            this.SetTitle(operacion);
            this.Navigation = navigation;
            this.Configuracion = configuracion;
            this.Operacion = operacion;
            AtrasCommand = new Command(AtrasClicked);
            ContinuarCommand = new Command(ContinuarClicked);
            EditarCommand = new Command(EditarClicked);
            this.GetObservaciones();
            Buscar();
        }

        /// <summary>
        /// Catalogs are read synchronously, and only the client record is awaited. If that fetch
        /// fails, an alert is shown and the page is popped, so the screen is never left open with
        /// an empty record.
        /// </summary>
        private async void Buscar()
        {
            IsBusy = true;
            CatalogosModel catalogosHelper = new CatalogosModel();
            Paises = catalogosHelper.GetPaises();
            EstadoCivil = catalogosHelper.GetEstadoCivil();
            Generos = catalogosHelper.GetGeneros();

            RegistroDatosPersonalesModel model = new RegistroDatosPersonalesModel();
            // The user and holder ids come from the configuration passed to the constructor.
            RootObject<DatosCliente> result = await model.GetAsyncHoler(Configuracion.IdUser, Configuracion.IdHolder);

            // Results are applied inside BeginInvokeOnMainThread, so bound properties change and
            // alerts open on the UI thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    await this.Navigation.PopAsync();
                }
                else
                {
                    this.DatosCliente = result.Result;
                    // BuscarColonia reads DatosCliente.IdCatPais and CodigoPostal, so it can only
                    // run after DatosCliente has been set here. A blank postal code skips the
                    // lookup, and Colonias stays unset.
                    if (!string.IsNullOrWhiteSpace(this.DatosCliente.CodigoPostal))
                    {
                        this.BuscarColonia();
                    }
                }
            });
            IsBusy = false;
        }

        /// <summary>
        /// Queries colonias by the client's country id and postal code. On error, the list becomes
        /// empty and Estado and Municipio are blanked, so values from an earlier postal code do not
        /// linger.
        /// </summary>
        public async void BuscarColonia()
        {
            IsBusy = true;
            CatalogosModel catalogos = new CatalogosModel();
            RootObject<List<CatColonia>> result = await catalogos.GetColonias(this.DatosCliente.IdCatPais,
                this.DatosCliente.CodigoPostal);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    this.Colonias = new List<CatColonia>();
                    this.Estado = string.Empty;
                    this.Municipio = string.Empty;
                }
                else
                {
                    this.Colonias = result.Result;
                    // Estado and Municipio come from the first colonia only, since every colonia
                    // returned for one postal code is expected to share them; an empty list leaves
                    // them empty.
                    this.Estado = this.Colonias.FirstOrDefault()?.Estado;
                    this.Municipio = this.Colonias.FirstOrDefault()?.Municipio;
                    // The client's stored colonia is looked up by id in the new list. For example,
                    // if IdCatColonia is 12 and no returned colonia has id 12, SelectedColonia
                    // becomes null.
                    this.DatosCliente.SelectedColonia = this.Colonias.FirstOrDefault(x => x.IdCatColonia == this.DatosCliente.IdCatColonia);
                }
            });
            IsBusy = false;
        }

        /// <summary>
        /// Each of the eight observation fields adds a bold label, its text and a line break, and
        /// blank fields are skipped. If only Calle holds "Falta número", the result is
        /// "&lt;strong&gt;Calle:&lt;/strong&gt; Falta número&lt;br/&gt;" and HasObservaciones is
        /// true. If all fields are blank, the result is empty and HasObservaciones is false.
        /// </summary>
        private async void GetObservaciones()
        {
            // Reset first because the following lines append with +=.
            this.Observaciones = string.Empty;
            this.Observaciones += string.IsNullOrWhiteSpace(this.Configuracion.DatosValidadosObservaciones.FechaNacimiento) ? string.Empty : "<strong>Fecha de Nacimiento:</strong> " + this.Configuracion.DatosValidadosObservaciones.FechaNacimiento + "<br/>";
            this.Observaciones += string.IsNullOrWhiteSpace(this.Configuracion.DatosValidadosObservaciones.LugarNacimiento) ? string.Empty : "<strong>Lugar de Nacimiento:</strong> " + this.Configuracion.DatosValidadosObservaciones.LugarNacimiento + "<br/>";
            this.Observaciones += string.IsNullOrWhiteSpace(this.Configuracion.DatosValidadosObservaciones.EstadoCivil) ? string.Empty : "<strong>Estado Civil:</strong> " + this.Configuracion.DatosValidadosObservaciones.EstadoCivil + "<br/>";
            this.Observaciones += string.IsNullOrWhiteSpace(this.Configuracion.DatosValidadosObservaciones.CodigoPostal) ? string.Empty : "<strong>Codigo Postal:</strong> " + this.Configuracion.DatosValidadosObservaciones.CodigoPostal + "<br/>";
            this.Observaciones += string.IsNullOrWhiteSpace(this.Configuracion.DatosValidadosObservaciones.Colonia) ? string.Empty : "<strong>Colonia:</strong> " + this.Configuracion.DatosValidadosObservaciones.Colonia + "<br/>";
            this.Observaciones += string.IsNullOrWhiteSpace(this.Configuracion.DatosValidadosObservaciones.Calle) ? string.Empty : "<strong>Calle:</strong> " + this.Configuracion.DatosValidadosObservaciones.Calle + "<br/>";
            this.Observaciones += string.IsNullOrWhiteSpace(this.Configuracion.DatosValidadosObservaciones.NumeroExterior) ? string.Empty : "<strong>Número Exterior:</strong> " + this.Configuracion.DatosValidadosObservaciones.NumeroExterior + "<br/>";
            this.Observaciones += string.IsNullOrWhiteSpace(this.Configuracion.DatosValidadosObservaciones.NumeroInterior) ? string.Empty : "<strong>Número Interior:</strong> " + this.Configuracion.DatosValidadosObservaciones.NumeroInterior + "<br/>";
            // IsNullOrEmpty is enough here, because every appended part either is empty or
            // contains a label.
            this.HasObservaciones = !string.IsNullOrEmpty(this.Observaciones);
        }

        private async void AtrasClicked(object obj)
        {
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Sends the record with PostAsync. On success, FlujoEnrolamiento chooses and opens the
        /// next screen. On error, only an alert is shown and the user stays on this page.
        /// </summary>
        private async void ContinuarClicked(object obj)
        {
            IsBusy = true;
            ValidacionDatosModel model = new ValidacionDatosModel();
            RootObject<bool> result = await model.PostAsync(this.DatosCliente);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    FlujoEnrolamiento enrolamiento = new FlujoEnrolamiento();
                    // The page type tells the flow which screen is being left, so it can pick the
                    // one that follows.
                    enrolamiento.SiguientePantalla(this.Navigation, configuracion, typeof(ValidacionDatosPage));
                }
            });
            IsBusy = false;
        }

        /// <summary>
        /// Saves corrections with PutAsync. On success, it confirms with an alert and then pops
        /// back; on error, the page stays open.
        /// </summary>
        private async void EditarClicked(object obj)
        {
            IsBusy = true;
            ValidacionDatosModel model = new ValidacionDatosModel();
            RootObject<bool> result = await model.PutAsync(this.DatosCliente);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Información", "La información se guardó correctamente.", "OK");
                    await Navigation.PopAsync();
                }
            });
            IsBusy = false;
        }

        /// <summary>
        /// In Promotor mode, Alta gives "Registrar Cliente". In any other mode, Alta gives a
        /// registration title chosen by Settings.Aplicacion: "Regístrate en Belletor" for Belletor
        /// and the PrinoTec title for anything else. Every operation other than Alta gives
        /// "Validación de Datos" in both modes.
        /// </summary>
        private void SetTitle(Operacion operacion)
        {
            // Modalidad is stored as an int in Settings, hence the cast for the comparison.
            if (Settings.Modalidad == (int)Modalidad.Promotor)
            {
                if (operacion == Operacion.Alta)
                {
                    Title = "Registrar Cliente";
                }
                else
                {
                    Title = "Validación de Datos";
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
                    Title = "Validación de Datos";
                }
            }
        }
    }
}
