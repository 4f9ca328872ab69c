/*
 * Drives the passport-photo step of enrolment. On construction it picks a title and prompt by
 * modality and operation, builds the observation note, and asks the server for the URL of a
 * passport image it already holds. TakePhoto captures a rear-camera picture into FotoBytes and
 * Image. ContinuarClicked then either uploads that picture with POST and advances the enrolment
 * flow, or advances at once when the server already has a photo and none was taken. EditarClicked
 * instead sends the captured photo with PUT and stays on the page; Url, FotoBytes and HasNoImage
 * together decide which path runs.
 */
using Belletor.App.Entities;
using Belletor.App.Helpers;
using Belletor.App.Models.Enrolamiento;
using Plugin.Media;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Enrolamiento
{
    public class PasaporteViewModel : BaseViewModel
    {
        /// <summary>
        /// Supplies IdUser and IdHolder for every server call and the observation text, and
        /// GetObservaciones and BuscarPasaporte read it, so the constructor assigns it before
        /// calling them.
        /// </summary>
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

        /// <summary>
        /// Bytes of the photo taken in this session by TakePhoto; null until a photo is taken,
        /// which is how EditarClicked and ContinuarClicked tell whether there is anything new to
        /// upload.
        /// </summary>
        public byte[] FotoBytes { get; set; }

        ImageSource image;
        public ImageSource Image
        {
            get { return image; }
            set
            {
                image = value;
                OnPropertyChanged("Image");
            }
        }

        /// <summary>
        /// Starts true and becomes false once the server returns a non-empty URL or a photo is
        /// taken.
        /// </summary>
        bool hasNoImage = true;
        public bool HasNoImage
        {
            get { return hasNoImage; }
            set
            {
                hasNoImage = value;
                OnPropertyChanged("HasNoImage");
            }
        }

        /// <summary>
        /// Address of the passport image already stored on the server, as returned by
        /// BuscarPasaporte.
        /// </summary>
        string url;
        public string Url
        {
            get { return url; }
            set
            {
                url = value;
                OnPropertyChanged("Url");
            }
        }

        string observaciones;
        public string Observaciones
        {
            get { return observaciones; }
            set
            {
                observaciones = value;
                OnPropertyChanged("Observaciones");
            }
        }

        /// <summary>
        /// True only when GetObservaciones found a passport note to show.
        /// </summary>
        bool hasObservaciones;
        public bool HasObservaciones
        {
            get { return hasObservaciones; }
            set
            {
                hasObservaciones = value;
                OnPropertyChanged("HasObservaciones");
            }
        }

        string tomaFotoPasaporteLabel;
        public string TomaFotoPasaporteLabel
        {
            get { return tomaFotoPasaporteLabel; }
            set
            {
                tomaFotoPasaporteLabel = value;
                OnPropertyChanged("TomaFotoPasaporteLabel");
            }
        }

        public Command AtrasCommand { get; set; }
        public Command ContinuarCommand { get; set; }
        public Command EditarCommand { get; set; }

        public PasaporteViewModel(INavigation navigation, ClienteConfiguracion configuracion, Operacion operacion)
        {
            // SetTitle reads only the static Settings and its argument, so it can run before any
            // field is assigned.
            SetTitle(operacion);

            if (Settings.Modalidad == (int)Modalidad.Promotor)
            {
                TomaFotoPasaporteLabel = "¡Tomale una foto a al pasaporte del cliente!";
            }
            else
            {
                TomaFotoPasaporteLabel = "¡Tomale una foto a tu pasaporte!";
            }

            Navigation = navigation;
            Configuracion = configuracion;
            Operacion = operacion;

            AtrasCommand = new Command(AtrasClicked);
            ContinuarCommand = new Command(ContinuarClicked);
            EditarCommand = new Command(EditarClicked);

            // Both calls read Configuracion, so they come after the assignments above;
            // BuscarPasaporte is not awaited, and the constructor returns while the lookup is
            // still running.
            GetObservaciones();
            BuscarPasaporte();
        }

        /// <summary>
        /// Fetches the stored passport for this user and holder. On success Url takes the result,
        /// and HasNoImage is true only when that result is null or empty, so an empty string keeps
        /// the placeholder shown; on error an alert is shown and Url is left untouched.
        /// </summary>
        public async void BuscarPasaporte()
        {
            IsBusy = true;

            PasaporteModel pasaporteModel = new PasaporteModel();
            var result = await pasaporteModel.GetAsync(Configuracion.IdUser, Configuracion.IdHolder, true);

            // Bound properties and alerts are applied on the main thread; IsBusy below is cleared
            // as soon as this block is queued, not when it finishes.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    // Mensaje
                    await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "Ok");
                }
                else
                {
                    Url = result.Result;
                    HasNoImage = string.IsNullOrEmpty(Url);
                }
            });

            IsBusy = false;
        }

        /// <summary>
        /// Replaces the stored passport photo with PUT, using the same ids as the lookup. It
        /// refuses to send when no photo was taken in this session, even if Url already holds a
        /// server image, and it stays on the page after reporting the outcome.
        /// </summary>
        async void EditarClicked(object obj)
        {
            IsBusy = true;

            if (FotoBytes == null)
            {
                await App.Current.MainPage.DisplayAlert("Error", "Debes tomar una foto de tu pasaporte para continuar.", "Ok");
                IsBusy = false;
                return;
            }

            PasaporteModel pasaporteModel = new PasaporteModel();

            var result = await pasaporteModel.PutAsync(Configuracion.IdUser, Configuracion.IdHolder, true, FotoBytes);

            Device.BeginInvokeOnMainThread(async () =>
           {
               if (result.Error)
               {
                   await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
               }
               else
               {
                   await App.Current.MainPage.DisplayAlert("Correcto", "La foto se guardo correctamente", "Ok");
               }
           });

            IsBusy = false;
        }

        /// <summary>
        /// Chooses one of three paths: with no photo and no Url it stops with a message worded for
        /// promoter or self-enrolment; with an existing Url and no new photo it advances without
        /// uploading; otherwise it posts FotoBytes and advances only on success.
        /// </summary>
        async void ContinuarClicked(object obj)
        {
            IsBusy = true;
            if (HasNoImage && FotoBytes == null && string.IsNullOrEmpty(Url))
            {
                if (Settings.Modalidad == (int)Modalidad.Promotor)
                {
                    await App.Current.MainPage.DisplayAlert("Error", "Debes tomar una foto del pasaporte del cliente para continuar.", "Ok");
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert("Error", "Debes tomar una foto de tu pasaporte para continuar.", "Ok");
                }
                IsBusy = false;
                return;
            }

            // Example: a returning client whose lookup returned a URL and who took no new photo
            // arrives here with FotoBytes null and goes straight to the screen that follows
            // PasaportePage.
            if (FotoBytes == null && !string.IsNullOrWhiteSpace(Url))
            {
                FlujoEnrolamiento flujoEnrolamiento = new FlujoEnrolamiento();
                flujoEnrolamiento.SiguientePantalla(Navigation, configuracion, typeof(Views.Enrolamiento.PasaportePage));
                IsBusy = false;
                return;
            }

            // The next screen opens only when the server reports no error; on error the user stays
            // here and can retry.
            PasaporteModel pasaporteModel = new PasaporteModel();
            var result = await pasaporteModel.PostAsync(Configuracion.IdUser, Configuracion.IdHolder, true, FotoBytes);
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    FlujoEnrolamiento flujoEnrolamiento = new FlujoEnrolamiento();
                    flujoEnrolamiento.SiguientePantalla(Navigation, configuracion, typeof(Views.Enrolamiento.PasaportePage));
                }
            });

            IsBusy = false;
        }

        async void AtrasClicked(object obj)
        {
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Initializes the media plugin and captures a rear-camera photo with compression quality
        /// 40 and CustomPhotoSize 40, without saving it to the album. On success it stores the
        /// bytes in FotoBytes, shows them through Image and clears HasNoImage; a cancelled capture
        /// (null file) leaves all state unchanged.
        /// </summary>
        public async Task TakePhoto()
        {
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await App.Current.MainPage.DisplayAlert("Error", "No se encontró una cámara disponible.", "OK");
                return;
            }


            using var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
            {
                SaveToAlbum = false,
                DefaultCamera = Plugin.Media.Abstractions.CameraDevice.Rear,
                CompressionQuality = 40,
                PhotoSize = Plugin.Media.Abstractions.PhotoSize.Custom,
                CustomPhotoSize = 40,
                RotateImage = true
            });

            if (file == null)
            {
                return;
            }


            byte[] byteArray;
            using (var memoryStream = new MemoryStream())
            {
                int count = 0;
                // The rotated stream is read first so the stored photo is upright.
                using (var rotated = file.GetStreamWithImageRotatedForExternalStorage()) rotated.CopyTo(memoryStream);
                byteArray = memoryStream.ToArray();


                // Runs ten passes. Each pass that still finds no bytes appends the raw, unrotated
                // stream and waits one second, so an empty rotated read costs at most about ten
                // seconds; once bytes exist, the remaining passes do nothing.
                while (count < 10)
                {
                    if (byteArray.Count() == 0)
                    {
                        using (var raw = file.GetStream()) raw.CopyTo(memoryStream);
                        byteArray = memoryStream.ToArray();
                        await Task.Delay(1000);
                    }
                    count++;
                }
            }

            FotoBytes = byteArray;
            // The factory builds a fresh MemoryStream over the same array each time the image
            // source asks for one, so the source can be read more than once.
            Image = ImageSource.FromStream(() => new MemoryStream(byteArray));
            HasNoImage = false;
        }

        /// <summary>
        /// Builds an HTML fragment for the page: a bold "Pasaporte:" label, the note and a line
        /// break when the configuration's passport observation is non-blank, and an empty string
        /// otherwise. HasObservaciones is then set to match.
        /// </summary>
        async void GetObservaciones()
        {
            Observaciones = string.Empty;
            Observaciones += string.IsNullOrWhiteSpace(Configuracion.DatosValidadosObservaciones.Pasaporte) ? string.Empty : $"<strong>Pasaporte:</strong> {Configuracion.DatosValidadosObservaciones.Pasaporte}<br/>";

            HasObservaciones = !string.IsNullOrEmpty(Observaciones);
        }

        /// <summary>
        /// Promoters see "Registrar Cliente" on Alta; self-enrolment sees a registration title
        /// chosen by Settings.Aplicacion; any other operation shows "Pasaporte" in both modalities.
        /// </summary>
        private void SetTitle(Operacion operacion)
        {
            if (Settings.Modalidad == (int)Modalidad.Promotor)
            {
                if (operacion == Operacion.Alta)
                {
                    Title = "Registrar Cliente";
                }
                else
                {
                    Title = "Pasaporte";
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
                    Title = "Pasaporte";
                }
            }
        }
    }
}
