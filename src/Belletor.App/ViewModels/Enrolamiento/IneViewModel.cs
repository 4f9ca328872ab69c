/*
 * Holds both sides of the INE in two forms: the URL of the copy already stored on the server,
 * fetched by BuscarIne, and new JPEG bytes that TakePhotoRender receives from the camera page and
 * that can be rotated before upload. A side counts as present when it has either form, which
 * FaltaFoto checks before Editar or Continuar sends anything. Continuar skips the upload when no
 * side was retaken; otherwise it posts the bytes and then hands control to FlujoEnrolamiento for
 * the next screen. Editar puts the bytes and stays on this screen. Labels, title and observation
 * text depend on Settings.Modalidad and the operation.
 */
using Belletor.App.Entities;
using Belletor.App.Helpers;
using Belletor.App.Models.Enrolamiento;
using Belletor.App.Views.Enrolamiento;
using SkiaSharp;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Enrolamiento
{
    /// <summary>
    /// INE step: shows the stored front and back by URL, takes each side from IneCameraPage, turns
    /// a photo a quarter turn on request, and sends both sides together before moving on.
    /// </summary>
    public class IneViewModel : BaseViewModel
    {
        ClienteConfiguracion configuracion;
        /// <summary>
        /// Property names are passed as string literals here, so renaming a property means changing
        /// its literal too, or bindings stop updating.
        /// </summary>
        public ClienteConfiguracion Configuracion { get { return configuracion; } set { configuracion = value; OnPropertyChanged("Configuracion"); } }

        Operacion operacion;
        public Operacion Operacion { get { return operacion; } set { operacion = value; OnPropertyChanged("Operacion"); } }

        /// <summary>
        /// Null until a front photo is taken on this screen; FotoBytesBack plays the same part for
        /// the back.
        /// </summary>
        public byte[] FotoBytes { get; set; }
        public byte[] FotoBytesBack { get; set; }

        ImageSource image;
        public ImageSource Image { get { return image; } set { image = value; OnPropertyChanged("Image"); } }

        ImageSource imageBack;
        public ImageSource ImageBack { get { return imageBack; } set { imageBack = value; OnPropertyChanged("ImageBack"); } }

        /// <summary>
        /// Starts true, so the placeholder shows until BuscarIne finds a stored URL or a photo
        /// arrives.
        /// </summary>
        bool hasNoImage = true;
        public bool HasNoImage { get { return hasNoImage; } set { hasNoImage = value; OnPropertyChanged("HasNoImage"); } }

        bool hasNoImageBack = true;
        public bool HasNoImageBack { get { return hasNoImageBack; } set { hasNoImageBack = value; OnPropertyChanged("HasNoImageBack"); } }

        bool hasIneBytes;
        public bool HasIneBytes { get { return hasIneBytes; } set { hasIneBytes = value; OnPropertyChanged("HasIneBytes"); } }

        bool hasIneBackBytes;
        public bool HasIneBackBytes { get { return hasIneBackBytes; } set { hasIneBackBytes = value; OnPropertyChanged("HasIneBackBytes"); } }

        string ineUrl;
        public string IneUrl { get { return ineUrl; } set { ineUrl = value; OnPropertyChanged("IneUrl"); } }

        string ineUrlBack;
        public string IneUrlBack { get { return ineUrlBack; } set { ineUrlBack = value; OnPropertyChanged("IneUrlBack"); } }

        int ineAngle;
        public int IneAngle { get { return ineAngle; } set { ineAngle = value; OnPropertyChanged("IneAngle"); } }

        string observaciones;
        public string Observaciones { get { return observaciones; } set { observaciones = value; OnPropertyChanged("Observaciones"); } }

        bool hasObservaciones;
        public bool HasObservaciones { get { return hasObservaciones; } set { hasObservaciones = value; OnPropertyChanged("HasObservaciones"); } }

        string tomaFotoIneLabel;
        public string TomaFotoIneLabel { get { return tomaFotoIneLabel; } set { tomaFotoIneLabel = value; OnPropertyChanged("TomaFotoIneLabel"); } }

        public Command AtrasCommand { get; set; }
        public Command ContinuarCommand { get; set; }
        public Command EditarCommand { get; set; }
        public Command RotarIneCommand { get; set; }
        public Command RotarIneBackCommand { get; set; }

        public IneViewModel(INavigation navigation, ClienteConfiguracion configuracion, Operacion operacion)
        {
            SetTitle(operacion);

            if (Settings.Modalidad == (int)Modalidad.Promotor)
            {
                TomaFotoIneLabel = "¡Tómale una foto al frente y al reverso de la INE del cliente!";
            }
            else
            {
                TomaFotoIneLabel = "¡Tómale una foto al frente y al reverso de tu INE!";
            }

            Navigation = navigation;
            Configuracion = configuracion;
            Operacion = operacion;

            AtrasCommand = new Command(AtrasClicked);
            ContinuarCommand = new Command(ContinuarClicked);
            EditarCommand = new Command(EditarClicked);
            RotarIneCommand = new Command(RotarIneClicked);
            RotarIneBackCommand = new Command(RotarIneBackClicked);

            // Configuracion must be assigned before this call, which reads its
            // DatosValidadosObservaciones.
            GetObservaciones();
            // Starts the fetch without awaiting it, so the constructor returns with the URLs still
            // null.
            BuscarIne();
        }

        public async void BuscarIne()
        {
            IsBusy = true;

            IneModel ineModel = new IneModel();
            var result = await ineModel.GetAsync(Configuracion.IdUser, Configuracion.IdHolder);

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "Ok");
                }
                else
                {
                    // A null Result leaves both URLs null and both placeholders showing.
                    IneUrl = result.Result?.Front;
                    IneUrlBack = result.Result?.Back;
                    HasNoImage = string.IsNullOrEmpty(IneUrl);
                    HasNoImageBack = string.IsNullOrEmpty(IneUrlBack);
                }
            });

            IsBusy = false;
        }

        /// <summary>
        /// Takes the photo IneCameraPage reported into the side it was taken for.
        /// </summary>
        public Task TakePhotoRender(PhotoResultEventArgs result)
        {
            // IsBack decides the side; a new photo replaces any earlier one of that side,
            // including any rotations made to it.
            if (result.IsBack)
            {
                FotoBytesBack = result.Image;
                ImageBack = ToImageSource(FotoBytesBack);
                HasNoImageBack = false;
                HasIneBackBytes = true;
            }
            else
            {
                FotoBytes = result.Image;
                Image = ToImageSource(FotoBytes);
                HasNoImage = false;
                HasIneBytes = true;
            }
            // The work is synchronous; the completed Task only lets the caller await it.
            return Task.CompletedTask;
        }

        void RotarIneClicked(object obj)
        {
            // Each press re-decodes and re-encodes the current bytes, so four presses bring the
            // photo back upright, each time through a new JPEG encoding.
            FotoBytes = Rotar(FotoBytes);
            Image = ToImageSource(FotoBytes);
        }

        void RotarIneBackClicked(object obj)
        {
            FotoBytesBack = Rotar(FotoBytesBack);
            ImageBack = ToImageSource(FotoBytesBack);
        }

        bool FaltaFoto()
        {
            // A side is missing only when it has no new bytes and no stored URL while its
            // placeholder is on. Example: with a stored front URL, no back URL and a back photo
            // just taken, the front has a URL and the back has bytes, so nothing is missing.
            return (HasNoImage && FotoBytes == null && string.IsNullOrEmpty(IneUrl)) || (HasNoImageBack && FotoBytesBack == null && string.IsNullOrEmpty(IneUrlBack));
        }

        async void EditarClicked(object obj)
        {
            IsBusy = true;

            if (FaltaFoto())
            {
                await App.Current.MainPage.DisplayAlert("Error", "Debes tomar una foto de ambos lados de tu INE para continuar.", "Ok");
                IsBusy = false;
                return;
            }

            IneModel ineModel = new IneModel();
            // Sends whatever bytes exist; a side that was not retaken goes as null.
            var result = await ineModel.PutAsync(Configuracion.IdUser, Configuracion.IdHolder, FotoBytes, FotoBytesBack);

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

        async void ContinuarClicked(object obj)
        {
            IsBusy = true;

            if (FaltaFoto())
            {
                // The message wording follows the mode, as does the label set in the constructor.
                if (Settings.Modalidad == (int)Modalidad.Promotor)
                {
                    await App.Current.MainPage.DisplayAlert("Error", "Debes tomar una foto de ambos lados de la INE del cliente para continuar.", "Ok");
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert("Error", "Debes tomar una foto de ambos lados de tu INE para continuar.", "Ok");
                }
                IsBusy = false;
                return;
            }

            // Both sides come from stored URLs, so there is nothing to upload and the flow
            // advances at once.
            if (FotoBytes == null && FotoBytesBack == null)
            {
                FlujoEnrolamiento flujoEnrolamiento = new FlujoEnrolamiento();
                flujoEnrolamiento.SiguientePantalla(Navigation, configuracion, typeof(InePage));
                IsBusy = false;
                return;
            }

            IneModel ineModel = new IneModel();
            // Reached when at least one side was retaken; the other array may still be null.
            var result = await ineModel.PostAsync(Configuracion.IdUser, Configuracion.IdHolder, FotoBytes, FotoBytesBack);

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    FlujoEnrolamiento flujoEnrolamiento = new FlujoEnrolamiento();
                    // Advances only after a successful upload; on error the user stays on this
                    // screen.
                    flujoEnrolamiento.SiguientePantalla(Navigation, configuracion, typeof(InePage));
                }
            });

            IsBusy = false;
        }

        async void AtrasClicked(object obj)
        {
            await Navigation.PopAsync();
        }

        static ImageSource ToImageSource(byte[] bytes)
        {
            // The factory creates a new stream over the array each time the image is loaded, so
            // the same bytes can be read again.
            return ImageSource.FromStream(() => new MemoryStream(bytes));
        }

        /// <summary>
        /// Turns a photo a quarter turn clockwise (JPEG out).
        /// </summary>
        static byte[] Rotar(byte[] bytes)
        {
            // Example with a 400×300 photo: the target is 300×400. Moving the origin to x = 300
            // and rotating 90 degrees puts the photo's top-left corner at the target's top-right,
            // which gives the clockwise quarter turn; the result is encoded as JPEG at quality 90.
            using (var original = SKBitmap.Decode(bytes))
            using (var rotado = new SKBitmap(original.Height, original.Width))
            {
                using (var canvas = new SKCanvas(rotado))
                {
                    canvas.Translate(rotado.Width, 0);
                    canvas.RotateDegrees(90);
                    canvas.DrawBitmap(original, 0, 0);
                }
                using (var imagen = SKImage.FromBitmap(rotado))
                using (var data = imagen.Encode(SKEncodedImageFormat.Jpeg, 90))
                {
                    return data.ToArray();
                }
            }
        }

        void GetObservaciones()
        {
            Observaciones = string.Empty;
            // Builds a small HTML fragment with a bold heading; a null or whitespace INE comment
            // adds nothing, so HasObservaciones ends up false.
            Observaciones += string.IsNullOrWhiteSpace(Configuracion.DatosValidadosObservaciones.Ine) ? string.Empty : $"<strong>INE:</strong> {Configuracion.DatosValidadosObservaciones.Ine}<br/>";

            HasObservaciones = !string.IsNullOrEmpty(Observaciones);
        }

        private void SetTitle(Operacion operacion)
        {
            if (Settings.Modalidad == (int)Modalidad.Promotor)
            {
                // A promoter registering a client gets a fixed title, not one naming the app.
                Title = operacion == Operacion.Alta ? "Registrar Cliente" : "INE";
            }
            else if (operacion == Operacion.Alta)
            {
                // Settings.Aplicacion picks which of the two app names appears in the client's
                // registration title.
                Title = Settings.Aplicacion == Aplicacion.Belletor ? "Regístrate en Belletor" : "Regístrate en PrinoTec";
            }
            else
            {
                Title = "INE";
            }
        }
    }
}
