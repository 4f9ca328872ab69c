/*
 * Runs the proof-of-income step of enrolment in the same pattern as the proof-of-address step,
 * using ComprobanteIngresosModel and the ComprobanteIngresos note. The constructor titles the
 * page, builds notes, and fires an unawaited fetch that fills Url and HasNoImage. TakePhoto fills
 * FotoBytes and a preview. Continuar then either advances over an earlier upload or posts the new
 * photo before advancing, and Editar puts the new photo without leaving the page. Server results
 * are applied in main-thread callbacks.
 */
using Belletor.App.Entities;
using Belletor.App.Helpers;
using Belletor.App.Models.Enrolamiento;
using Belletor.App.Views.Enrolamiento;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Enrolamiento
{
    /// <summary>
    /// Bindable state for the income page. FotoBytes raises no change notice and is shared between
    /// TakePhoto and the two upload commands.
    /// </summary>
    public class ComprobanteIngresosViewModel : BaseViewModel
    {
        #region Variables
        private ClienteConfiguracion configuracion;
        private Operacion operacion;
        private ImageSource image;
        private string url;
        /// <summary>
        /// True until the fetch reports an upload or TakePhoto succeeds.
        /// </summary>
        private bool hasNoImage = true;
        private string observaciones;
        private bool hasObservaciones;
        #endregion

        #region Propiedades
        public ClienteConfiguracion Configuracion { get => configuracion; set { configuracion = value; OnPropertyChanged("Configuracion"); } }
        public Operacion Operacion { get => operacion; set { operacion = value; OnPropertyChanged("Operacion"); } }
        /// <summary>
        /// Null means no photo was taken in this session, whatever Url holds.
        /// </summary>
        public byte[] FotoBytes { get; set; }
        public ImageSource Image { get => image; set { image = value; OnPropertyChanged("Image"); } }
        public bool HasNoImage { get => hasNoImage; set { hasNoImage = value; OnPropertyChanged("HasNoImage"); } }
        /// <summary>
        /// Server result of BuscarComprobante. When non-blank, it lets Continuar advance without a
        /// new photo.
        /// </summary>
        public string Url { get => url; set { url = value; OnPropertyChanged("Url"); } }
        /// <summary>
        /// HTML note from the review data, paired with HasObservaciones.
        /// </summary>
        public string Observaciones { get => observaciones; set { observaciones = value; OnPropertyChanged("Observaciones"); } }
        public bool HasObservaciones { get => hasObservaciones; set { hasObservaciones = value; OnPropertyChanged("HasObservaciones"); } }


        public Command AtrasCommand { get; set; }
        public Command ContinuarCommand { get; set; }
        public Command EditarCommand { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Needs a non-null configuracion, since the notes and the fetch read it immediately. The
        /// fetch is fire-and-forget, so Url and HasNoImage update after the constructor returns.
        /// </summary>
        public ComprobanteIngresosViewModel(INavigation navigation, ClienteConfiguracion configuracion, Operacion operacion)
        {
            SetTitle(operacion);

            Navigation = navigation;
            Configuracion = configuracion;
            Operacion = operacion;
            AtrasCommand = new Command(AtrasClicked);
            ContinuarCommand = new Command(ContinuarClicked);
            EditarCommand = new Command(EditarClicked);
            GetObservaciones();

            BuscarComprobante();
        }
        #endregion

        #region Métodos
        /// <summary>
        /// Fetches any earlier proof of income. On success Url is set and HasNoImage turns false
        /// when there is one, which lets Continuar skip the upload.
        /// </summary>
        public async void BuscarComprobante()
        {
            // IsBusy is cleared once the request returns, possibly before the queued handler
            // applies the result.
            IsBusy = true;
            ComprobanteIngresosModel model = new ComprobanteIngresosModel();
            RootObject<string> rootObject = await model.GetAsync(Configuracion.IdUser, Configuracion.IdHolder);
            // The outcome is applied on the main thread. Example: a Result of "" keeps HasNoImage
            // true, while a non-empty Result turns it false.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (rootObject.Error) { await Application.Current.MainPage.DisplayAlert("Error", rootObject.ErrorDescription, "Ok"); }
                else { Url = rootObject.Result; HasNoImage = string.IsNullOrEmpty(Url); }
            });
            IsBusy = false;

        }

        /// <summary>
        /// Overwrites the stored proof with the current photo via PutAsync and reports the outcome.
        /// There is no navigation.
        /// </summary>
        private async void EditarClicked(object obj)
        {
            IsBusy = true;
            // Blocks when no new photo was taken: an earlier upload alone leaves nothing to replace.
            if (FotoBytes == null)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Debes tomar una foto de tu comprobante de ingresos para continuar.", "Ok");
                IsBusy = false; return;
            }
            ComprobanteIngresosModel model = new ComprobanteIngresosModel();
            RootObject<string> rootObject = await model.PutAsync(Configuracion.IdUser, Configuracion.IdHolder, FotoBytes);


            Device.BeginInvokeOnMainThread(async () =>
            {
                if (rootObject.Error) { await Application.Current.MainPage.DisplayAlert("Error", rootObject.ErrorDescription, "OK"); }
                else { await Application.Current.MainPage.DisplayAlert("Correcto", "La foto se guardo correctamente", "Ok"); }
            });
            IsBusy = false;
        }

        /// <summary>
        /// Blocks with no image at all, skips the upload when only an earlier one exists, and
        /// otherwise posts the new photo and advances on success.
        /// </summary>
        private async void ContinuarClicked(object obj)
        {
            IsBusy = true;
            // Before the fetch finishes, HasNoImage is true and Url is null, so the alert shows
            // even if an upload exists on the server.
            if (HasNoImage && FotoBytes == null && string.IsNullOrEmpty(Url))
            {
                // In promoter mode the alert refers to the client's document.
                if (Settings.Modalidad == (int)Modalidad.Promotor)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Debes tomar una foto de comprobante de ingresos del cliente para continuar.", "Ok");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Debes tomar una foto de tu comprobante de ingresos para continuar.", "Ok");
                }
                IsBusy = false; return;
            }

            // Example: no new photo and Url set from the fetch, so the flow advances and nothing
            // is sent. A fresh photo skips this branch and is posted.
            if (FotoBytes == null && !string.IsNullOrWhiteSpace(Url))
            {
                FlujoEnrolamiento flujo = new FlujoEnrolamiento();
                flujo.SiguientePantalla(Navigation, configuracion, typeof(ComprobanteIngresosPage));
                IsBusy = false; return;
            }

            ComprobanteIngresosModel model = new ComprobanteIngresosModel();
            // FotoBytes is non-null here, because both earlier branches return when it is null.
            RootObject<string> rootObject = await model.PostAsync(Configuracion.IdUser, Configuracion.IdHolder, FotoBytes);


            Device.BeginInvokeOnMainThread(async () =>
            {
                if (rootObject.Error)
                { await Application.Current.MainPage.DisplayAlert("Error", rootObject.ErrorDescription, "OK"); }
                else
                {
                    FlujoEnrolamiento flujo = new FlujoEnrolamiento();
                    // Runs only on success, so after an error the user stays on this page.
                    flujo.SiguientePantalla(Navigation, configuracion, typeof(ComprobanteIngresosPage));
                }
            });
            IsBusy = false;
        }

        /// <summary>
        /// Pops the page; nothing captured here is saved.
        /// </summary>
        private async void AtrasClicked(object obj)
        {
            await Navigation.PopAsync();
        }

        public async Task TakePhoto()
        {
            // The camera flags are read only after Initialize completes.
            await CrossMedia.Current.Initialize();
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "No se ecnontró una cámara disponible.", "OK");
                return;
            }

            using MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                SaveToAlbum = false,
                DefaultCamera = CameraDevice.Rear,
                CompressionQuality = 40,
                PhotoSize = PhotoSize.Custom,
                CustomPhotoSize = 40,
                RotateImage = true

            });


            // A cancelled capture yields null and leaves the earlier FotoBytes and preview
            // untouched.
            if (file == null)
                return;

            // Converting MediaFile to Byte[]
            var bytesImg = new byte[] { };
            using (MemoryStream localStream = new MemoryStream())
            {
                int count = 0;

                // The rotated copy is tried first; the loop below falls back to the raw stream
                // only while this yields no bytes.
                using (var rotated = file.GetStreamWithImageRotatedForExternalStorage()) rotated.CopyTo(localStream);
                bytesImg = localStream.ToArray();

                // Up to ten passes. While the buffer is empty, each pass recopies the raw stream
                // and waits one second. Example: data on the first raw copy makes the remaining
                // passes no-ops. Ten empty copies leave an empty array after about ten seconds.
                while (count < 10)
                {
                    if (bytesImg.Count() == 0)
                    {
                        using (var raw = file.GetStream()) raw.CopyTo(localStream);
                        bytesImg = localStream.ToArray();
                        await Task.Delay(1000);
                    }
                    count++;
                }
            }

            // An empty array still counts as a photo to Editar and Continuar, because they check
            // only for null.
            FotoBytes = bytesImg;

            // Displaying the Image view in XAML
            // Each load of the preview reads a new stream over the bytes.
            Image = ImageSource.FromStream(() => new MemoryStream(bytesImg));
            // From here Continuar's first check no longer blocks.
            HasNoImage = false;
        }

        /// <summary>
        /// Example: a note "Y" gives "&lt;strong&gt;Comprobante de Ingresos:&lt;/strong&gt;
        /// Y&lt;br/&gt;", and a blank note leaves Observaciones empty and HasObservaciones false.
        /// </summary>
        private async void GetObservaciones()
        {
            Observaciones = string.Empty;
            Observaciones += string.IsNullOrWhiteSpace(Configuracion.DatosValidadosObservaciones.ComprobanteIngresos) ? string.Empty : "<strong>Comprobante de Ingresos:</strong> " + Configuracion.DatosValidadosObservaciones.ComprobanteIngresos + "<br/>";
            HasObservaciones = !string.IsNullOrEmpty(Observaciones);
        }

        /// <summary>
        /// Alta gets a registration title: the client wording in promoter mode, otherwise one
        /// picked by Settings.Aplicacion. Other operations get the document name.
        /// </summary>
        private void SetTitle(Operacion operacion)
        {
            if (Settings.Modalidad == (int)Modalidad.Promotor)
            {
                if (operacion == Operacion.Alta)
                    Title = "Registrar Cliente";
                else
                    Title = "Comprobante de Ingresos";
            }
            else
            {
                if (operacion == Operacion.Alta)
                {
                    if (Settings.Aplicacion == Aplicacion.Belletor)
                        Title = "Regístrate en Belletor";
                    else
                        Title = "Regístrate en PrinoTec";

                }
                else
                    Title = "Comprobante de Ingresos";
            }
        }
        #endregion


    }
}
