/*
 * Runs the proof-of-address step of enrolment. On construction it sets the page title from the
 * modality and operation, builds the review notes, and starts fetching any earlier upload; the
 * fetch's Url and HasNoImage later gate Continuar. TakePhoto captures a rear-camera picture into
 * FotoBytes and a preview Image. Continuar posts those bytes and moves to the next screen, or
 * moves on without uploading when only an earlier upload exists. Editar puts the new bytes and
 * stays on the page. Every server call goes through ComprobanteDomicilioModel, keyed by the
 * configuration's IdUser and IdHolder, and its outcome is applied inside a main-thread callback.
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
    /// Holds the page's bindable state. FotoBytes is the one property that raises no change notice:
    /// TakePhoto writes it, and both upload paths read it.
    /// </summary>
    public class ComprobanteDomicilioViewModel : BaseViewModel
    {
        #region Variables
        private ClienteConfiguracion configuracion;
        private Operacion operacion;
        private ImageSource image;
        private string url;
        /// <summary>
        /// Starts true, so the page shows its empty state until the fetch finds an upload or a
        /// photo is taken.
        /// </summary>
        private bool hasNoImage = true;
        private string observaciones;
        private bool hasObservaciones;
        #endregion

        #region Propiedades
        public ClienteConfiguracion Configuracion { get => configuracion; set { configuracion = value; OnPropertyChanged("Configuracion"); } }
        public Operacion Operacion { get => operacion; set { operacion = value; OnPropertyChanged("Operacion"); } }
        /// <summary>
        /// Stays null until TakePhoto gets a file; Editar and Continuar treat null as "no new
        /// photo".
        /// </summary>
        public byte[] FotoBytes { get; set; }
        public ImageSource Image { get => image; set { image = value; OnPropertyChanged("Image"); } }
        public bool HasNoImage { get => hasNoImage; set { hasNoImage = value; OnPropertyChanged("HasNoImage"); } }
        /// <summary>
        /// Set from the server result by BuscarComprobante. A non-blank Url with no new photo is
        /// enough for Continuar to advance.
        /// </summary>
        public string Url { get => url; set { url = value; OnPropertyChanged("Url"); } }
        /// <summary>
        /// HTML fragment built by GetObservaciones. HasObservaciones is true only when this
        /// fragment is non-empty.
        /// </summary>
        public string Observaciones { get => observaciones; set { observaciones = value; OnPropertyChanged("Observaciones"); } }
        public bool HasObservaciones { get => hasObservaciones; set { hasObservaciones = value; OnPropertyChanged("HasObservaciones"); } }


        public Command AtrasCommand { get; set; }
        public Command ContinuarCommand { get; set; }
        public Command EditarCommand { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// SetTitle runs first because it reads only its argument and Settings. Configuracion must
        /// be non-null, since GetObservaciones and BuscarComprobante both read it.
        /// BuscarComprobante is not awaited, so the page can appear before Url and HasNoImage
        /// arrive.
        /// </summary>
        public ComprobanteDomicilioViewModel(INavigation navigation, ClienteConfiguracion configuracion, Operacion operacion)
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
        /// Fetches any earlier proof of address. On success Url points to it and HasNoImage turns
        /// false when there is one, so Continuar can skip the upload.
        /// </summary>
        public async void BuscarComprobante()
        {
            // IsBusy covers only the awaited request. The handler queued below may run after
            // IsBusy is already cleared.
            IsBusy = true;
            ComprobanteDomicilioModel model = new ComprobanteDomicilioModel();
            RootObject<string> rootObject = await model.GetAsync(Configuracion.IdUser, Configuracion.IdHolder);

            // The handler runs on the main thread because it raises bound property changes and
            // shows alerts. Example: a Result of "" leaves HasNoImage true, while any non-empty
            // string sets it false.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (rootObject.Error) { await Application.Current.MainPage.DisplayAlert("Error", rootObject.ErrorDescription, "Ok"); }
                else { Url = rootObject.Result; HasNoImage = string.IsNullOrEmpty(Url); }
            });
            IsBusy = false;

        }

        /// <summary>
        /// Replaces the stored proof with the newly taken photo. It shows a result alert either way
        /// and never navigates.
        /// </summary>
        private async void EditarClicked(object obj)
        {
            IsBusy = true;
            // Blocks when no new photo was taken: an earlier upload alone leaves nothing to replace.
            if (FotoBytes == null)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Debes tomar una foto de tu comprobante de domicilio para continuar.", "Ok");
                IsBusy = false; return;
            }
            ComprobanteDomicilioModel model = new ComprobanteDomicilioModel();
            // Editar uses PutAsync, while Continuar uses PostAsync for the same bytes.
            RootObject<string> rootObject = await model.PutAsync(Configuracion.IdUser, Configuracion.IdHolder, FotoBytes);


            Device.BeginInvokeOnMainThread(async () =>
            {
                if (rootObject.Error) { await Application.Current.MainPage.DisplayAlert("Error", rootObject.ErrorDescription, "OK"); }
                else { await Application.Current.MainPage.DisplayAlert("Correcto", "La foto se guardo correctamente", "Ok");}
            });
            IsBusy = false;
        }

        /// <summary>
        /// Continuar has three outcomes: no photo anywhere alerts and stops; an earlier upload with
        /// no new photo advances at once; a new photo is posted and advances only if the post
        /// succeeds.
        /// </summary>
        private async void ContinuarClicked(object obj)
        {
            IsBusy = true;
            // All three checks must agree there is no image. While the constructor's fetch is
            // still pending, HasNoImage is true and Url is null, so this alert shows.
            if (HasNoImage && FotoBytes == null && string.IsNullOrEmpty(Url))
            {
                // Promoter mode words the alert about the client's document rather than the user's
                // own.
                if (Settings.Modalidad == (int)Modalidad.Promotor)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Debes tomar una foto del comprobante de domicilio del cliente para continuar.", "Ok");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Debes tomar una foto de tu comprobante de domicilio para continuar.", "Ok");
                }
                IsBusy = false; return;
            }

            // Example: Url holds the earlier upload and no photo was taken, so nothing is sent.
            // Once a new photo exists, this branch is skipped and the photo is posted even if Url
            // is set.
            if (FotoBytes == null && !string.IsNullOrWhiteSpace(Url))
            {
                FlujoEnrolamiento flujo = new FlujoEnrolamiento();
                flujo.SiguientePantalla(Navigation, configuracion, typeof(ComprobanteDomicilioPage));
                IsBusy = false; return;
            }

            ComprobanteDomicilioModel model = new ComprobanteDomicilioModel();
            // Reached only with non-null FotoBytes, since the two branches above return whenever
            // it is null.
            RootObject<string> rootObject = await model.PostAsync(Configuracion.IdUser, Configuracion.IdHolder, FotoBytes);


            Device.BeginInvokeOnMainThread(async () =>
            {
                if (rootObject.Error)
                { await Application.Current.MainPage.DisplayAlert("Error", rootObject.ErrorDescription, "OK"); }
                else 
                { 
                    FlujoEnrolamiento flujo = new FlujoEnrolamiento();
                    // Navigation happens only inside the success branch, so a failed post leaves
                    // the user here to retry.
                    flujo.SiguientePantalla(Navigation, configuracion, typeof(ComprobanteDomicilioPage));
                }
            });
            IsBusy = false;
        }

        /// <summary>
        /// Goes back one page with no confirmation; the photo is not kept anywhere outside this
        /// view model.
        /// </summary>
        private async void AtrasClicked(object obj)
        {
            await Navigation.PopAsync();
        }

        public async Task TakePhoto()
        {
            // The plugin must be initialized before its camera flags are read.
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
           

            // TakePhotoAsync returns null when the capture is cancelled. FotoBytes and the preview
            // then keep their previous values.
            if (file == null)
                return;

            // Converting MediaFile to Byte[]
            var bytesImg = new byte[] { };
            using (MemoryStream localStream = new MemoryStream())
            {
                // Counts passes of the loop below, bounded at 10.
                int count = 0;

                // The rotated stream is read first, so the stored bytes match the on-screen
                // orientation.
                using (var rotated = file.GetStreamWithImageRotatedForExternalStorage()) rotated.CopyTo(localStream);
                bytesImg = localStream.ToArray();

                // Each pass while the buffer is still empty recopies the raw stream and waits one
                // second. Example: if the first raw copy yields data, the other nine passes only
                // increment count. If every copy stays empty, the method spends about ten seconds
                // and stores an empty array.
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

            // An empty array is not null here, so Editar and Continuar will accept it as a photo.
            FotoBytes = bytesImg;

            // Displaying the Image view in XAML
            // Each load of the preview reads a new stream over the bytes.
            Image = ImageSource.FromStream(() => new MemoryStream(bytesImg));
            // Set after FotoBytes, so Continuar's first check already sees the new photo.
            HasNoImage = false;
        }

        /// <summary>
        /// Builds one labelled HTML line from the reviewer's note for this document. Example: a
        /// note "X" gives "&lt;strong&gt;Comprobante de Domicilio:&lt;/strong&gt; X&lt;br/&gt;". A
        /// blank note gives "" and HasObservaciones false. DatosValidadosObservaciones must be
        /// non-null.
        /// </summary>
        private async void GetObservaciones()
        {
            Observaciones = string.Empty;
            Observaciones += string.IsNullOrWhiteSpace(Configuracion.DatosValidadosObservaciones.ComprobanteDomicilio) ? string.Empty : "<strong>Comprobante de Domicilio:</strong> " + Configuracion.DatosValidadosObservaciones.ComprobanteDomicilio + "<br/>";
            HasObservaciones = !string.IsNullOrEmpty(Observaciones);
        }

        /// <summary>
        /// Promoter mode uses a client-registration title for Alta. Other modes use a registration
        /// title chosen by Settings.Aplicacion. Any other operation gets the document name.
        /// </summary>
        private void SetTitle(Operacion operacion)
        {
            if (Settings.Modalidad == (int)Modalidad.Promotor)
            {
                if (operacion == Operacion.Alta)
                    Title = "Registrar Cliente";
                else
                    Title = "Comprobante de Domicilio";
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
                    Title = "Comprobante de Domicilio";
            }
        }
        #endregion
    }
}
