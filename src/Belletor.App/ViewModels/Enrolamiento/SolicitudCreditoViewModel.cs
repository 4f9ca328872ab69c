/*
 * Keeps the ordered list of photographed pages of a credit application and edits it. TakePhoto
 * appends a page, CambiarImagenClicked replaces the selected one, and RemoverImagenClicked deletes
 * it and renumbers the rest; each builds a new list and assigns it to Paginas so the view
 * refreshes. All three get their image from CapturarFoto, which returns the bytes or null.
 * BuscarSolicitud loads stored pages sorted by Orden. ContinuarClicked posts the pages and moves
 * to the next enrolment screen, EditarClicked puts them and stays, and both refuse an empty list.
 * SelectedIndex and Paginas depend on each other, because the selected position decides whether
 * change and remove are offered.
 */
using Belletor.App.Entities;
using Belletor.App.Helpers;
using Belletor.App.Models.Enrolamiento;
using Belletor.App.Views.Enrolamiento;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Belletor.App.ViewModels.Enrolamiento
{
    /// <summary>
    /// Credit application step: the pages of the signed application are photographed one by one
    /// (a page can be retaken or removed), then sent together.
    /// </summary>
    public class SolicitudCreditoViewModel : BaseViewModel
    {
        /// <summary>
        /// Supplies IdUser and IdHolder, which are sent with both the post and the put.
        /// </summary>
        ClienteConfiguracion configuracion;
        public ClienteConfiguracion Configuracion { get { return configuracion; } set { configuracion = value; OnPropertyChanged("Configuracion"); } }

        Operacion operacion;
        public Operacion Operacion { get { return operacion; } set { operacion = value; OnPropertyChanged("Operacion"); } }

        IEnumerable<PaginaSolicitudCredito> paginas = new List<PaginaSolicitudCredito>();
        /// <summary>
        /// Reassigning SelectedIndex after a new list recomputes IsVisibleCambiarEliminar against
        /// the new count. Example: 3 pages with index 2 selected, and that page is removed; the
        /// list now has 2 pages, so index 2 is the camera tile and the buttons hide.
        /// </summary>
        public IEnumerable<PaginaSolicitudCredito> Paginas { get { return paginas; } set { paginas = value; OnPropertyChanged("Paginas"); SelectedIndex = selectedIndex; } }

        int selectedIndex;
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
                // The rotator's last item is the camera tile, so only a real page can be changed.
                IsVisibleCambiarEliminar = selectedIndex < Paginas.Count();
            }
        }

        bool isVisibleCambiarEliminar;
        public bool IsVisibleCambiarEliminar { get { return isVisibleCambiarEliminar; } set { isVisibleCambiarEliminar = value; OnPropertyChanged("IsVisibleCambiarEliminar"); } }

        string observaciones;
        public string Observaciones { get { return observaciones; } set { observaciones = value; OnPropertyChanged("Observaciones"); } }

        bool hasObservaciones;
        public bool HasObservaciones { get { return hasObservaciones; } set { hasObservaciones = value; OnPropertyChanged("HasObservaciones"); } }

        public Command AtrasCommand { get; set; }
        public Command ContinuarCommand { get; set; }
        public Command EditarCommand { get; set; }
        public Command CambiarImagenCommand { get; set; }
        public Command RemoverImagenCommand { get; set; }

        /// <summary>
        /// SetTitle reads the argument before any property is assigned. A non-null id starts an
        /// asynchronous load that the constructor does not wait for, so Paginas stays empty until
        /// that load completes.
        /// </summary>
        public SolicitudCreditoViewModel(INavigation navigation, ClienteConfiguracion configuracion, Operacion operacion, long? id)
        {
            SetTitle(operacion);

            Navigation = navigation;
            Configuracion = configuracion;
            Operacion = operacion;

            AtrasCommand = new Command(AtrasClicked);
            ContinuarCommand = new Command(ContinuarClicked);
            EditarCommand = new Command(EditarClicked);
            CambiarImagenCommand = new Command(CambiarImagenClicked);
            RemoverImagenCommand = new Command(RemoverImagenClicked);

            // Only a stored application (edit) has pages to load.
            if (id.HasValue)
            {
                BuscarSolicitud(id.Value);
            }
        }

        /// <summary>
        /// async void, so callers cannot await it; the alert or the new list is applied on the main
        /// thread.
        /// </summary>
        public async void BuscarSolicitud(long id)
        {
            IsBusy = true;

            SolicitudCreditoModel model = new SolicitudCreditoModel();
            var result = await model.GetAsync(id);

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "Ok");
                }
                else
                {
                    // A null result or page list gives an empty list. Sorting by Orden restores
                    // the saved order, e.g. stored Orden 2, 1, 3 is shown as 1, 2, 3.
                    Paginas = (result.Result?.Paginas ?? new List<PaginaSolicitudCredito>()).OrderBy(x => x.Orden).ToList();
                }
            });

            IsBusy = false;
        }

        /// <summary>
        /// Saves an existing application with PutAsync, sending the whole current list, and keeps
        /// the user on this page with a confirmation.
        /// </summary>
        async void EditarClicked(object obj)
        {
            IsBusy = true;

            // Nothing is sent while there are no pages; ContinuarClicked has the same check.
            if (!Paginas.Any())
            {
                await App.Current.MainPage.DisplayAlert("Error", "Debes tomar una foto de la solicitud de crédito para continuar.", "Ok");
                IsBusy = false;
                return;
            }

            SolicitudCreditoModel model = new SolicitudCreditoModel();
            var result = await model.PutAsync(Configuracion.IdUser, Configuracion.IdHolder, Paginas.ToList());

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert("Correcto", "La solicitud se guardo correctamente", "Ok");
                }
            });

            IsBusy = false;
        }

        /// <summary>
        /// Sends the pages as a new application with PostAsync. FlujoEnrolamiento.SiguientePantalla
        /// is called with this page's type only when the post succeeds.
        /// </summary>
        async void ContinuarClicked(object obj)
        {
            IsBusy = true;

            if (!Paginas.Any())
            {
                await App.Current.MainPage.DisplayAlert("Error", "Debes tomar una foto de la solicitud de crédito para continuar.", "Ok");
                IsBusy = false;
                return;
            }

            SolicitudCreditoModel model = new SolicitudCreditoModel();
            var result = await model.PostAsync(Configuracion.IdUser, Configuracion.IdHolder, Paginas.ToList());

            Device.BeginInvokeOnMainThread(async () =>
            {
                if (result.Error)
                {
                    await App.Current.MainPage.DisplayAlert("Error", result.ErrorDescription, "OK");
                }
                else
                {
                    FlujoEnrolamiento flujoEnrolamiento = new FlujoEnrolamiento();
                    flujoEnrolamiento.SiguientePantalla(Navigation, configuracion, typeof(SolicitudCreditoPage));
                }
            });

            IsBusy = false;
        }

        async void AtrasClicked(object obj)
        {
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Adds a new page at the end and shows it.
        /// </summary>
        public async Task TakePhoto()
        {
            var foto = await CapturarFoto();
            if (foto == null)
            {
                return;
            }

            // Orden is one-based and follows the list length. With 2 pages, the new page gets
            // Orden 3 and index 2.
            var lista = Paginas.ToList();
            lista.Add(new PaginaSolicitudCredito { ImageBytes = foto, Orden = lista.Count + 1 });
            // The field is set rather than the property, so the Paginas setter applies the index
            // once, against the list that already holds the new page.
            selectedIndex = lista.Count - 1;
            Paginas = lista;
        }

        async void CambiarImagenClicked(object obj)
        {
            var foto = await CapturarFoto();
            if (foto == null)
            {
                return;
            }

            var lista = Paginas.ToList();
            // A new object carrying the old Orden replaces the selected page. A copy of the list
            // is assigned so that Paginas raises its change.
            lista[SelectedIndex] = new PaginaSolicitudCredito { ImageBytes = foto, Orden = lista[SelectedIndex].Orden };
            Paginas = lista;
        }

        void RemoverImagenClicked(object obj)
        {
            var lista = Paginas.ToList();
            lista.RemoveAt(SelectedIndex);
            // Orden is renumbered to match positions after a removal. Example: pages with Orden 1,
            // 2, 3, and the first is removed; the remaining two become 1 and 2. These are the same
            // page objects, so their Orden changes in place.
            for (int i = 0; i < lista.Count; i++)
            {
                lista[i].Orden = i + 1;
            }
            Paginas = lista;
        }

        /// <summary>
        /// Returns null in two cases: no camera is available (an alert is shown first), or the user
        /// cancels the capture. Initialize must complete before the availability flags are read.
        /// </summary>
        async Task<byte[]> CapturarFoto()
        {
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await App.Current.MainPage.DisplayAlert("Error", "No se encontró una cámara disponible.", "OK");
                return null;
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

            if (file == null)
            {
                return null;
            }

            using (var memoryStream = new MemoryStream())
            {
                // The stream with the rotation applied is the one copied, so the bytes carry that
                // orientation.
                using (var rotated = file.GetStreamWithImageRotatedForExternalStorage()) rotated.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Three cases. In promoter mode the title depends on the operation. Otherwise, Alta is
        /// titled by the app brand (Belletor or PrinoTec). Every other case is "Solicitud de
        /// Crédito".
        /// </summary>
        private void SetTitle(Operacion operacion)
        {
            if (Settings.Modalidad == (int)Modalidad.Promotor)
            {
                Title = operacion == Operacion.Alta ? "Registrar Cliente" : "Solicitud de Crédito";
            }
            else if (operacion == Operacion.Alta)
            {
                Title = Settings.Aplicacion == Aplicacion.Belletor ? "Regístrate en Belletor" : "Regístrate en PrinoTec";
            }
            else
            {
                Title = "Solicitud de Crédito";
            }
        }
    }
}
