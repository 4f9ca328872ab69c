/*
 * Shows a credit application's pages in a Syncfusion rotator with a camera item at the end, and
 * keeps the rotator in step with the view model. The constructor builds the view model, subscribes
 * to its property changes and builds the first rotator. Each time "Paginas" changes, the rotator
 * is replaced with a new one. The selected index flows both ways between rotator and view model,
 * and tapping the camera item asks the view model to take a photo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belletor.App.Entities;
using Belletor.App.ViewModels.Enrolamiento;
using Syncfusion.SfRotator.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Grid = Xamarin.Forms.Grid;

namespace Belletor.App.Views.Enrolamiento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SolicitudCreditoPage
    {
        private SolicitudCreditoViewModel viewModel;

        public SolicitudCreditoPage(ClienteConfiguracion configuracion, Operacion operacion, long? id = null)
        {
            InitializeComponent();

            viewModel = new SolicitudCreditoViewModel(Navigation, configuracion, operacion, id);
            viewModel.PropertyChanged += ViewModelOnPropertyChanged;

            BindingContext = viewModel;

            RecargarImagenes();
        }

        private void ViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Paginas")
            {
                RecargarImagenes();
            }
        }

        private void RecargarImagenes()
        {
            // Drops the current rotator before adding a new one, so RotatorGrid must already hold
            // at least one child here.
            RotatorGrid.Children.RemoveAt(0);

            var paginas = new List<PaginaSolicitudCredito>();
            paginas.AddRange(viewModel.Paginas);
            // The camera item goes last, and the tap handler finds it by that position.
            paginas.Add(new PaginaSolicitudCredito { Pagina = "camera.png", Orden = 0 });
            
            var rotator = new SfRotator
            {
                NavigationDelay = 20000,
                NavigationDirection = NavigationDirection.Horizontal,
                NavigationStripMode = NavigationStripMode.Thumbnail,
                NavigationStripPosition = NavigationStripPosition.Bottom,
                BackgroundColor = Color.White,
                SelectedDotColor = Color.White,
                UnselectedDotColor = Color.DimGray,
                ItemsSource = paginas,
            };

            rotator.ItemTapped += RotatorOnItemTapped;
            // Both images fill one grid cell, and the later-added photo image is drawn over the
            // page image.
            rotator.ItemTemplate = new DataTemplate(() =>
            {
                var grid = new Grid();

                var paginaImage = new Image { Aspect = Aspect.AspectFill,  VerticalOptions = LayoutOptions.CenterAndExpand };
                paginaImage.SetBinding(Image.SourceProperty, "Pagina");

                var fotoImage = new Image { Aspect = Aspect.AspectFill,  VerticalOptions = LayoutOptions.CenterAndExpand };
                fotoImage.SetBinding(Image.SourceProperty, "Image");

                grid.Children.Add(paginaImage);
                grid.Children.Add(fotoImage);

                return grid;
            });

            rotator.SelectedIndexChanged += RotatorOnSelectedIndexChanged;

            RotatorGrid.Children.Add(rotator);

            // Restores the previous position on the new rotator, then copies back the index the
            // rotator reports so both sides hold the same value.
            rotator.SelectedIndex = viewModel.SelectedIndex;
            viewModel.SelectedIndex = rotator.SelectedIndex;
        }

        private void RotatorOnSelectedIndexChanged(object sender, SelectedIndexChangedEventArgs e)
        {
            viewModel.SelectedIndex = (int)e.Index;
        }

        private void RotatorOnItemTapped(object sender, EventArgs e)
        {
            var rotator = sender as SfRotator;

            // The last index is the camera item; with 3 pages there are 4 items, so only a tap at
            // index 3 takes a photo.
            if (rotator != null && rotator.SelectedIndex == rotator.ItemsSource.Count() - 1)
            {
                viewModel.TakePhoto();
            }
        }

        private void MainLabelNavigation_OnClicked(object sender, EventArgs e)
        {
            popUpComentarios.IsOpen = true;
            popUpComentarios.StaysOpen = true;
        }
    }
}
