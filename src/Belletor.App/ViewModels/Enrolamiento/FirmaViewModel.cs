/*
 * Handles the digital signature step: it loads the stored signature URL, sends a newly drawn
 * signature, and shows any reviewer remark on it. ContinuarClickedAsync posts the signature bytes
 * together with GPS coordinates and a local IP, then lets FlujoEnrolamiento choose the next page.
 * EditarClickedAsync sends the same data with PutAsync, confirms and pops the page. Both take the
 * image from ImgFirma, which the bound view sets. The FirmaDigital validation status decides
 * whether the clear and save controls are shown.
 */
using Belletor.App.Entities;
using Belletor.App.Helpers;
using Belletor.App.Models.Enrolamiento;
using Belletor.App.Views.Enrolamiento;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Enrolamiento {
    public class FirmaViewModel : BaseViewModel
    {
    #region Propiedades
    private ClienteConfiguracion configuracion;
    /// <summary>
    /// A null value means no signature was captured; both send handlers then show only an error
    /// alert.
    /// </summary>
    private ImageSource imgFirma;
    private string urlImg;
    private bool isVisibleGuardar;
    private bool isVisibleLimpiar;
    private Operacion operacion;
    private string observaciones;
    private bool hasObservaciones;
        public Operacion Operacion { get => operacion; set { operacion = value; OnPropertyChanged("Operacion"); } }
        public ImageSource ImgFirma { get => imgFirma; set { imgFirma = value; OnPropertyChanged("ImgFirma"); } }
        /// <summary>
        /// Receives the string returned by GetAsyncFirma once Buscar completes.
        /// </summary>
        public string UrlImg { get => urlImg; set { urlImg = value; OnPropertyChanged("UrlImg"); } }
        public ClienteConfiguracion Configuracion { get => configuracion; set { configuracion = value; OnPropertyChanged("Configuracion"); } }
        public byte[] FotoBytes { get; set; }

        public Command AtrasCommand { get; set; }
        public Command ContinuarCommand { get; set; }
        public Command EditarCommand { get; set; }
        public bool IsVisibleLimpiar { get => isVisibleLimpiar; set { isVisibleLimpiar = value; OnPropertyChanged("IsVisibleLimpiar"); } }

        public bool IsVisibleGuardar { get => isVisibleGuardar; set { isVisibleGuardar = value; OnPropertyChanged("IsVisibleGuardar"); } }

        public string Observaciones { get { return observaciones; } set { observaciones = value; OnPropertyChanged("Observaciones"); } }

        public bool HasObservaciones { get { return hasObservaciones; } set { hasObservaciones = value; OnPropertyChanged("HasObservaciones"); } }

        #endregion

        #region Constructor

        /// <summary>
        /// Buscar is started without await, so UrlImg arrives after construction. The visibility
        /// flags read configuracion.DatosValidados.FirmaDigital directly.
        /// </summary>
        public FirmaViewModel(INavigation navigation, ClienteConfiguracion configuracion, Operacion operacion)
        {
            SetTitle(operacion);
            IsBusy = false;
            this.Navigation = navigation;
            Configuracion = configuracion;
            AtrasCommand = new Command(AtrasClicked);
            ContinuarCommand = new Command(ContinuarClickedAsync);
            EditarCommand = new Command(EditarClickedAsync);
            Operacion = operacion;
            Buscar();

            GetObservaciones();

            // IsVisibleLimpiar is true when the status is one of these four values, and
            // IsVisibleGuardar also requires Edicion. For example, Edicion with a listed status
            // shows both controls, while Alta shows only Limpiar.
            List<int> PosibleStatusFirma = new List<int> { EstatusValidacion.Incorrecto, EstatusValidacion.Requerido, EstatusValidacion.Desconocido, EstatusValidacion.Validado };
            IsVisibleLimpiar = PosibleStatusFirma.Contains(configuracion.DatosValidados.FirmaDigital);
            IsVisibleGuardar = operacion == Operacion.Edicion && PosibleStatusFirma.Contains(configuracion.DatosValidados.FirmaDigital);
        }
        #endregion
        /// <summary>
        /// On failure this alerts and pops the page. IsBusy turns false right after the await,
        /// before the main-thread callback sets UrlImg.
        /// </summary>
        private async void Buscar() {
            IsBusy = true;
            FirmaModel model = new FirmaModel();
            var result = await model.GetAsyncFirma(Configuracion.IdUser, Configuracion.IdHolder);
            Device.BeginInvokeOnMainThread(async () => {
                if (result.Error) {
                    await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    await Navigation.PopAsync();
                } else {
                    UrlImg = result.Result;
                }
            });
            IsBusy = false;
        }
        private async void AtrasClicked(object obj) {
            await this.Navigation.PopAsync();
        }

        #region Metodos

        /// <summary>
        /// Used for Alta. Nothing is sent unless the view has already set a signature image.
        /// </summary>
        private async void ContinuarClickedAsync(object obj) {
            IsBusy = true;
            FirmaModel model = new FirmaModel();
            if (imgFirma != null) {
                byte[] fileBytes = GetBytes();
                // The location request waits up to 10 seconds. If no fix comes back, or the location
                // is denied or turned off, the coordinates are sent as 0,0.
                Location gps = null;
                try {
                    gps = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromSeconds(10)));
                } catch (Exception) { }
                double latitud = 0.0d;
                double longitud = 0.0d;
                if (gps != null) {
                    latitud = gps.Latitude;
                    longitud = gps.Longitude;
                }
                // localIPAddress can return null when no address matches, and that is sent as "0".
                String IPADDRESS = localIPAddress();
                if (IPADDRESS == null) {
                    IPADDRESS = "0";
                }
                var result = await model.PostAsync(Configuracion.IdUser, Configuracion.IdHolder, fileBytes, latitud, longitud, IPADDRESS);
                Device.BeginInvokeOnMainThread(async () => {
                    if (result.Error) {
                        await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    } else {
                        FlujoEnrolamiento flujoEnrolamiento = new FlujoEnrolamiento();
                        flujoEnrolamiento.SiguientePantalla(this.Navigation, configuracion, typeof(FirmaPage));
                    }
                });
            } else {
                await App.Current.MainPage.DisplayAlert("Error", "No se pudo obtener la firma digital.", "OK");
            }
            IsBusy = false;
        }

        public static string localIPAddress() {
            string localIP = "";
            var hostName = Dns.GetHostName();
            try {
                foreach (var item in Dns.GetHostEntry(hostName).AddressList) {
                    localIP = item.ToString();
                    string[] ip = localIP.Split('.');
                    if (item.AddressFamily == AddressFamily.InterNetwork
                        && ip[0] == "192") {
                        break;
                    } else {
                        localIP = null;
                    }
                }
            } catch (Exception) {
                localIP = hostName;
            }
            return localIP;
        }

        /// <summary>
        /// Collects location and IP in the same way as ContinuarClickedAsync, but saves with
        /// PutAsync. On success it confirms and pops the page instead of advancing the flow.
        /// </summary>
        private async void EditarClickedAsync(object obj) {
            IsBusy = true;
            FirmaModel model = new FirmaModel();
            if (imgFirma != null) {
                byte[] fileBytes = GetBytes();
                Location gps = null;
                try {
                    gps = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromSeconds(10)));
                } catch (Exception) { }
                double latitud = 0.0d;
                double longitud = 0.0d;
                if (gps != null) {
                    latitud = gps.Latitude;
                    longitud = gps.Longitude;
                }
                String IPADDRESS = localIPAddress();
                if (IPADDRESS == null) {
                    IPADDRESS = "0";
                }

                var result = await model.PutAsync(Configuracion.IdUser, Configuracion.IdHolder, fileBytes, latitud, longitud, IPADDRESS);
                Device.BeginInvokeOnMainThread(async () => {
                    if (result.Error) {
                        await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                    } else {
                        await App.Current.MainPage.DisplayAlert("Información", "La información se guardó correctamente.", "OK");
                        await Navigation.PopAsync();
                    }
                });
            } else {
                await App.Current.MainPage.DisplayAlert("Error", "No se pudo obtener la firma digital.", "OK");
            }
            IsBusy = false;
        }

        /// <summary>
        /// The signature must be a StreamImageSource, because any other ImageSource makes the cast
        /// throw. The stream is read synchronously through .Result, and closed once read.
        /// </summary>
        private byte[] GetBytes() {
            if (imgFirma != null) {
                StreamImageSource streamImageSource = (StreamImageSource)ImgFirma;
                using Stream stream = streamImageSource.Stream(CancellationToken.None).Result;
                // Copies the whole stream so that ToArray returns exactly the bytes read.
                MemoryStream memory = new MemoryStream();
                stream.CopyTo(memory);
                return memory.ToArray();
            } else {
                return null;
            }
        }

        /// <summary>
        /// Holds at most one line, built from the remark on the signature. A blank remark leaves
        /// HasObservaciones false.
        /// </summary>
        private async void GetObservaciones() {
            Observaciones = string.Empty;
            Observaciones += string.IsNullOrWhiteSpace(Configuracion.DatosValidadosObservaciones.FirmaDigital)
                        ? string.Empty
                        : "<strong>Firma:</strong> " + Configuracion.DatosValidadosObservaciones.FirmaDigital + "<br/>";
            HasObservaciones = !string.IsNullOrEmpty(Observaciones);
        }


        /// <summary>
        /// Promotor mode gets "Registrar Cliente" in Alta, and Cliente mode in Alta gets a sign-up
        /// title naming the app. Every other case gets "Firma digital".
        /// </summary>
        private void SetTitle(Operacion operacion) {
            if (Settings.Modalidad == (int)Modalidad.Promotor) {
                if (operacion == Operacion.Alta) {
                    Title = "Registrar Cliente";
                } else {
                    Title = "Firma digital";
                }
            } else {

                if (operacion == Operacion.Alta) {
                    if (Settings.Aplicacion == Aplicacion.Belletor) {
                        Title = "Regístrate en Belletor";
                    } else {
                        Title = "Regístrate en PrinoTec";
                    }
                } else {
                    Title = "Firma digital";
                }
            }
        }
        #endregion
    }
}
