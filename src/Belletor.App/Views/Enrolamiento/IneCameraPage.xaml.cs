using System;
using System.IO;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Belletor.App.Views.Enrolamiento
{
    /// <summary>
    /// Receives the photo bytes and the side. An empty PhotoResultEventArgs means the user
    /// cancelled.
    /// </summary>
    public delegate void PhotoResultEventHandler(PhotoResultEventArgs result);

    /// <summary>
    /// Modal camera for one side of the INE (back = true for the reverse). It only reports the
    /// result through OnPhotoResult; the page that opened it pops it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IneCameraPage : ContentPage
    {
        private readonly bool back;

        public event PhotoResultEventHandler OnPhotoResult;

        public IneCameraPage(bool back)
        {
            InitializeComponent();
            this.back = back;
            MainNavigation.LabelText = back ? "Reverso de la INE" : "Frente de la INE";
            InstruccionLabel.Text = back ? "Coloca el reverso de la credencial dentro del recuadro." : "Coloca el frente de la credencial dentro del recuadro.";
        }

        private async void TomarFoto_Clicked(object sender, EventArgs e)
        {
            // Plugin.Media must be initialised before its availability flags are read.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DisplayAlert("Error", "No se encontró una cámara disponible.", "OK");
                return;
            }

            // With PhotoSize.Custom, CustomPhotoSize is a percentage of full size. The file is
            // disposed when the method ends.
            using var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                SaveToAlbum = false,
                DefaultCamera = CameraDevice.Rear,
                CompressionQuality = 40,
                PhotoSize = PhotoSize.Custom,
                CustomPhotoSize = 40,
                RotateImage = true
            });

            // Null when the user backs out of the camera; nothing is raised and this page stays
            // open.
            if (file == null)
            {
                return;
            }

            using (var memoryStream = new MemoryStream())
            {
                // The image is copied into memory first, so handlers get bytes that do not depend
                // on the file.
                using (var rotated = file.GetStreamWithImageRotatedForExternalStorage()) rotated.CopyTo(memoryStream);
                OnPhotoResult?.Invoke(new PhotoResultEventArgs(memoryStream.ToArray(), back));
            }
        }

        private void Cancelar_Clicked(object sender, EventArgs e)
        {
            // An empty result tells the opener to pop without a photo.
            OnPhotoResult?.Invoke(new PhotoResultEventArgs());
        }
    }
}
