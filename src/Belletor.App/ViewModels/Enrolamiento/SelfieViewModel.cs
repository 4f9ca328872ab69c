/*
 * Drives the selfie step of enrolment. The constructor sets the title and prompt text by mode and
 * asks SelfieModel for a stored selfie URL. TakePhoto fills FotoBytes and the preview.
 * ContinuarClicked advances through FlujoEnrolamiento straight away when a stored selfie exists
 * and no new photo was taken; otherwise it uploads FotoBytes and advances on success.
 * EditarClicked uploads without advancing. FotoBytes, SelfieUrl and HasNoImage are the shared
 * state these paths read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Belletor.App.Entities;
using Belletor.App.Helpers;
using Belletor.App.Models.Enrolamiento;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Enrolamiento
{
	public class SelfieViewModel : BaseViewModel
	{
		ClienteConfiguracion configuracion;
		public ClienteConfiguracion Configuracion { get { return configuracion; } set { configuracion = value; OnPropertyChanged(nameof(Configuracion)); } }

		Operacion operacion;
		public Operacion Operacion { get { return operacion; } set { operacion = value; OnPropertyChanged(nameof(Operacion)); } }

		/// <summary>
		/// Null until TakePhoto gets a photo. Nothing in this class resets it, so once taken, a
		/// photo is uploaded by every later Continue or Edit.
		/// </summary>
		public byte[] FotoBytes { get; set; }

		ImageSource image;
		public ImageSource Image { get { return image; } set { image = value; OnPropertyChanged(nameof(Image)); } }

		/// <summary>
		/// Starts true so the view treats the selfie as missing until the lookup or TakePhoto says
		/// otherwise.
		/// </summary>
		bool hasNoImage = true;
		public bool HasNoImage { get { return hasNoImage; } set { hasNoImage = value; OnPropertyChanged(nameof(HasNoImage)); } }

		string selfieUrl;
		public string SelfieUrl { get { return selfieUrl; } set { selfieUrl = value; OnPropertyChanged(nameof(SelfieUrl)); } }

		string tomaFotoLabel;
		public string TomaFotoLabel { get { return tomaFotoLabel; } set { tomaFotoLabel = value; OnPropertyChanged(nameof(TomaFotoLabel)); } }

		string recuerdaLabel;
		public string RecuerdaLabel { get { return recuerdaLabel; } set { recuerdaLabel = value; OnPropertyChanged(nameof(RecuerdaLabel)); } }

		public Command AtrasCommand { get; set; }
		public Command ContinuarCommand { get; set; }

		public Command EditarCommand { get; set; }

		public SelfieViewModel(INavigation navigation, ClienteConfiguracion configuracion, Operacion operacion)
		{
			// SetTitle runs before Navigation and Configuracion are assigned; it reads only
			// Settings and its parameter.
			SetTitle(operacion);

			if (Settings.Modalidad == (int)Modalidad.Promotor)
			{
				TomaFotoLabel = "¡Tómale una foto al cliente!";
				RecuerdaLabel = "(Recuerda que la foto debe ser de su rostro, sin nada que lo cubra)";
			}
			else
			{
				TomaFotoLabel = "¡Tómate una selfie!";
				RecuerdaLabel = "(Recuerda que la foto debe ser de tu rostro, sin nada que lo cubra)";
			}

			this.Navigation = navigation;
			Configuracion = configuracion;
			Operacion = operacion;

			AtrasCommand = new Command(AtrasClicked);
			ContinuarCommand = new Command(ContinuarClicked);
			EditarCommand = new Command(EditarClicked);

			// Not awaited, so the page can appear before SelfieUrl arrives. BuscarSelfie reads
			// Configuracion, so the assignment above must come first.
			BuscarSelfie();
		}

		public async void BuscarSelfie()
		{
			IsBusy = true;

			SelfieModel selfieModel = new SelfieModel();

			var result = await selfieModel.GetAsync(Configuracion.IdUser, Configuracion.IdHolder);

			Device.BeginInvokeOnMainThread(async () =>
			{
				if (result.Error)
				{
					await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "Ok");
					// On error, SelfieUrl stays null and HasNoImage stays true, so Continue will
					// demand a photo.
					return;
				}
				else
				{
					// A successful lookup counts as having an image only when the returned URL is
					// set. The check in ContinuarClicked depends on HasNoImage.
					SelfieUrl = result.Result;
					HasNoImage = string.IsNullOrEmpty(SelfieUrl);
				}
			});

			IsBusy = false;
		}

		async void EditarClicked(object obj)
		{
			IsBusy = true;

			// Blocks when no new photo was taken: a stored selfie alone leaves nothing to replace.
			if (FotoBytes == null)
			{
				await Application.Current.MainPage.DisplayAlert("Error", "Debes tomar una foto de tu rostro para continuar.", "Ok");
				IsBusy = false;
				return;
			}

			SelfieModel selfieModel = new SelfieModel();

			var result = await selfieModel.PostAsync(Configuracion.IdUser, Configuracion.IdHolder, FotoBytes);

			Device.BeginInvokeOnMainThread(async () =>
			{
				if (result.Error)
				{
					await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
				}
				else
				{
					await Application.Current.MainPage.DisplayAlert("Correcto", "La foto se guardo correctamente", "Ok");
				}
			});

			IsBusy = false;
		}

		async void ContinuarClicked(object obj)
		{
			IsBusy = true;

			// Example: the lookup returned an empty URL and no photo was taken, so all three hold
			// and the mode-specific alert shows. After TakePhoto, FotoBytes is set and the code
			// falls through to the upload.
			if (HasNoImage && FotoBytes == null && string.IsNullOrEmpty(SelfieUrl))
			{
				if (Settings.Modalidad == (int)Modalidad.Promotor)
				{
					await Application.Current.MainPage.DisplayAlert("Error", "Debes tomar una foto del rostro del cliente para continuar.", "Ok");
				}
				else
				{
					await Application.Current.MainPage.DisplayAlert("Error", "Debes tomar una foto de tu rostro para continuar.", "Ok");
				}
				IsBusy = false;
				return;
			}

			// A stored selfie with no new photo skips the upload and moves on.
			if (FotoBytes == null && !string.IsNullOrWhiteSpace(SelfieUrl))
			{
				FlujoEnrolamiento flujoEnrolamiento = new FlujoEnrolamiento();
				// SelfiePage's type is passed with the configuration to name this step to
				// SiguientePantalla.
				flujoEnrolamiento.SiguientePantalla(Navigation, configuracion, typeof(Views.Enrolamiento.SelfiePage));
				IsBusy = false;
				return;
			}

			SelfieModel selfieModel = new SelfieModel();

			// Reached only with FotoBytes set. The upload happens whether or not a stored selfie
			// exists.
			var result = await selfieModel.PostAsync(Configuracion.IdUser, Configuracion.IdHolder, FotoBytes);

			Device.BeginInvokeOnMainThread(async () =>
			{
				if (result.Error)
				{
					await Application.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
				}
				else
				{
					FlujoEnrolamiento flujoEnrolamiento = new FlujoEnrolamiento();
					flujoEnrolamiento.SiguientePantalla(Navigation, configuracion, typeof(Views.Enrolamiento.SelfiePage));
				}
			});

			IsBusy = false;
		}

		async void AtrasClicked(object obj)
		{
			await Navigation.PopAsync();
		}

		public async Task TakePhoto()
		{
			// Initialize must complete before the availability flags below are read.
			await CrossMedia.Current.Initialize();

			if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
			{
				await Application.Current.MainPage.DisplayAlert("Error", "No se ecnontró una cámara disponible.", "OK");
				return;
			}

			// Front camera, not saved to the album, JPEG compression quality 40.
			var options = new StoreCameraMediaOptions()
			{
				SaveToAlbum = false,
				DefaultCamera = CameraDevice.Front,
				CompressionQuality = 40,
				PhotoSize = PhotoSize.MaxWidthHeight,
				CustomPhotoSize = 40
			};

			using MediaFile file = await CrossMedia.Current.TakePhotoAsync(options);

			// A cancelled capture returns null and leaves the earlier FotoBytes and preview
			// unchanged.
			if (file == null)
				return;

			byte[] myContent;

			using (var memStream = new MemoryStream())
			{
				var count = 0;
				// The rotated stream is tried first so the stored bytes match the photo's
				// orientation.
				using (var rotated = file.GetStreamWithImageRotatedForExternalStorage()) rotated.CopyTo(memStream);
				myContent = memStream.ToArray();
				// The loop always runs 10 times. An iteration only reads the raw stream, appending
				// to the same memStream, and waits a second while the bytes are still empty.
				// Example: rotated gives 0 bytes and the first raw read succeeds, so the other 9
				// iterations do nothing. If every read stays empty, it waits about 10 seconds and
				// keeps an empty array.
				while (count < 10)
				{
					if (myContent.Count() == 0)
					{
						using (var raw = file.GetStream()) raw.CopyTo(memStream);
						myContent = memStream.ToArray();
						await Task.Delay(1000);
					}
					count++;
				}
			}

			FotoBytes = myContent;

			// Each load of the preview reads a new stream over the bytes.
			Image = ImageSource.FromStream(() => new MemoryStream(myContent));

			// Clearing this together with setting FotoBytes lets ContinuarClicked go on to the
			// upload.
			HasNoImage = false;
		}

		/// <summary>
		/// Staff mode uses "Registrar Cliente" for a new enrolment. Self-enrolment chooses the
		/// brand title by Settings.Aplicacion: 1 gives Belletor, any other value gives PrinoTec. Any
		/// operation other than Alta is titled "Selfie".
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
					Title = "Selfie";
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
					Title = "Selfie";
				}
			}
		}
	}
}
