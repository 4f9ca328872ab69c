/*
 * Builds in code a page for photographing the front and back of an INE document, each shown in a
 * frame with a rotate button. Every label, image, command and visibility value is bound by name to
 * the view model in BindingContext, so renaming a view model property silently breaks its binding.
 * Operacion chooses the Atrás/Siguiente pair or the Guardar button, which share the bottom row.
 */
using System;
using Belletor.App.Converters;
using Belletor.App.Views.Common;
using Belletor.App.ViewModels.Enrolamiento;

using Xamarin.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;
using SkiaSharp;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.Graphics;
using Syncfusion.XForms.PopupLayout;

namespace Belletor.App.Views.Enrolamiento
{
    public partial class InePage : ContentPage
    {
        /// <summary>
        /// StaysOpen keeps the popup from closing on an outside tap, so only DisplayPopUp opens and
        /// closes it.
        /// </summary>
        private SfPopupLayout popUpComentarios;
        private MainLabelNavigation MainNavigation;
        /// <summary>
        /// Each frame's placeholder image is added last to its grid, so while HasNoImage is true it
        /// draws over the two bound images.
        /// </summary>
        private SfBorder ImagenIne;
        private Image Ine;
        private Image IneVisible;
        private SfBorder ImagenIneBack;
        private Image IneBack;
        private Image IneBackVisible;

        public InePage()
        {
            InitializeComponent();
            // BindingContext is never assigned in this constructor, so viewModel is only non-null if a
            // style or caller sets a view model before the constructor reads it; otherwise the
            // rotation handlers throw.
            viewModel = BindingContext as IneViewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }

        private void DecreaseRotation(object sender, EventArgs e)
        {
            // IneAngle changes by one per event with no limit here.
            viewModel.IneAngle--;
        }

        private void IncreaseRotation(object sender, EventArgs e)
        {
            viewModel.IneAngle++;
        }

        private static object FindApplicationResource(string key)
        {
            // TryGetValue also looks in nested merged dictionaries (the styles of Views/Forms), the indexer does not;
            // fonts are OnPlatform<string>, read as this platform's value.
            return !Application.Current.Resources.TryGetValue(key, out var value) ? null : value is OnPlatform<string> font ? (string)font : value;
        }

        /// <summary>
        /// In a Grid, children added later draw above earlier ones in the same cell, so the busy
        /// indicator, added last in row 1, covers the content.
        /// </summary>
        private void InitializeComponent()
        {
            var operacionAltaConverter = new OperacionAltaToVisibilityConverter();
            var operacionEditarConverter = new OperacionEditarToVisibilityConverter();
            Resources = new ResourceDictionary
            {
                { "ColorConverter", new BooleanToColorConverter() },
                { "OperacionAltaConverter", operacionAltaConverter },
                { "OperacionEditarConverter", operacionEditarConverter },
                { "VisibilityConverter", new Converters.VisibilityConverter() }
            };
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            Style = (Style)FindApplicationResource("ContentPageStyle");

            var mainGrid = new Grid();
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = 50 });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            popUpComentarios = new SfPopupLayout { StaysOpen = true };
            popUpComentarios.SetBinding(SfPopupLayout.IsOpenProperty, "DisplayPopUp");
            Grid.SetRow(popUpComentarios, 1);
            popUpComentarios.PopupView = new PopupView
            {
                AutoSizeMode = AutoSizeMode.Height,
                HeaderTitle = "Comentarios",
                ShowFooter = false,
                ContentTemplate = CreateComentariosTemplate()
            };
            mainGrid.Children.Add(popUpComentarios);

            mainGrid.Children.Add(new SfGradientView { Style = (Style)FindApplicationResource("ActionBarGradientStyle") });

            MainNavigation = new MainLabelNavigation();
            MainNavigation.SetBinding(MainLabelNavigation.LabelTextProperty, "Title");
            MainNavigation.SetBinding(MainLabelNavigation.IsVisibleMenuProperty, "HasObservaciones");
            MainNavigation.MenuIcon = (string)FindApplicationResource("Error");
            MainNavigation.Clicked += MainLabelNavigation_OnClicked;
            mainGrid.Children.Add(MainNavigation);

            var contenidoBorder = new SfBorder
            {
                Padding = new Thickness(0, 10, 0, 0),
                BorderWidth = 0,
                CornerRadius = new Thickness(10, 10, 0, 0)
            };
            Grid.SetRow(contenidoBorder, 1);
            contenidoBorder.SetDynamicResource(SfBorder.BackgroundColorProperty, "Gray-White");

            var contenidoGrid = new Grid { Padding = new Thickness(16) };
            contenidoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contenidoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contenidoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contenidoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contenidoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contenidoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contenidoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contenidoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var tituloLabel = new Label { Style = (Style)FindApplicationResource("HeaderBigLabelStyle") };
            tituloLabel.SetBinding(Label.TextProperty, "Title");
            Grid.SetRow(tituloLabel, 0);
            contenidoGrid.Children.Add(tituloLabel);

            var tomaFotoLabel = new Label
            {
                FontFamily = (string)FindApplicationResource("Montserrat-Medium"),
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 12
            };
            tomaFotoLabel.SetBinding(Label.TextProperty, "TomaFotoIneLabel");
            tomaFotoLabel.SetDynamicResource(Label.TextColorProperty, "Gray-800");
            Grid.SetRow(tomaFotoLabel, 1);
            contenidoGrid.Children.Add(tomaFotoLabel);

            var clicLabel = new Label
            {
                FontFamily = (string)FindApplicationResource("Montserrat-Medium"),
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 12,
                Text = "Haz clic en la imagen para tomar la foto."
            };
            clicLabel.SetDynamicResource(Label.TextColorProperty, "Gray-800");
            Grid.SetRow(clicLabel, 2);
            contenidoGrid.Children.Add(clicLabel);

            var recuerdaLabel = new Label
            {
                FontFamily = (string)FindApplicationResource("Montserrat-Medium"),
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 12,
                Text = "(Recuerda que la foto debe ser horizontal. Utiliza el control de rotación)"
            };
            recuerdaLabel.SetDynamicResource(Label.TextColorProperty, "Secondary");
            Grid.SetRow(recuerdaLabel, 3);
            contenidoGrid.Children.Add(recuerdaLabel);

            ImagenIne = new SfBorder
            {
                Margin = new Thickness(0, 10, 0, 5),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = new Thickness(10, 10, 10, 10),
                DashArray = new double[] { 3, 4 }
            };
            Grid.SetRow(ImagenIne, 5);
            ImagenIne.SetDynamicResource(SfBorder.BackgroundColorProperty, "Gray-White");
            ImagenIne.SetDynamicResource(SfBorder.BorderColorProperty, "Gray-800");

            var ineGrid = new Grid();
            var ineUrlImage = new Image { Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.CenterAndExpand };
            ineUrlImage.SetBinding(Image.SourceProperty, "IneUrl");
            ineGrid.Children.Add(ineUrlImage);
            Ine = new Image { Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.CenterAndExpand };
            Ine.SetBinding(Image.SourceProperty, "Image");
            ineGrid.Children.Add(Ine);
            IneVisible = new Image
            {
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Source = ImageSource.FromFile("ine.png")
            };
            IneVisible.SetBinding(VisualElement.IsVisibleProperty, "HasNoImage");
            ineGrid.Children.Add(IneVisible);
            ImagenIne.Content = ineGrid;
            contenidoGrid.Children.Add(ImagenIne);

            var rotarIneButton = new SfButton
            {
                CornerRadius = new Thickness(100),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Text = (string)FindApplicationResource("Rotar"),
                FontFamily = (string)FindApplicationResource("FontIcons"),
                FontSize = 28,
                Margin = new Thickness(0, -7, -7, 0)
            };
            Grid.SetRow(rotarIneButton, 5);
            rotarIneButton.SetDynamicResource(SfButton.BackgroundColorProperty, "PrimaryColor");
            rotarIneButton.SetBinding(SfButton.CommandProperty, "RotarIneCommand");
            rotarIneButton.SetBinding(VisualElement.IsVisibleProperty, "HasIneBytes");
            contenidoGrid.Children.Add(rotarIneButton);

            ImagenIneBack = new SfBorder
            {
                Margin = new Thickness(0, 10, 0, 5),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = new Thickness(10, 10, 10, 10),
                DashArray = new double[] { 3, 4 }
            };
            Grid.SetRow(ImagenIneBack, 6);
            ImagenIneBack.SetDynamicResource(SfBorder.BackgroundColorProperty, "Gray-White");
            ImagenIneBack.SetDynamicResource(SfBorder.BorderColorProperty, "Gray-800");

            var ineBackGrid = new Grid();
            var ineUrlBackImage = new Image { Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.CenterAndExpand };
            ineUrlBackImage.SetBinding(Image.SourceProperty, "IneUrlBack");
            ineBackGrid.Children.Add(ineUrlBackImage);
            IneBack = new Image { Aspect = Aspect.AspectFit, VerticalOptions = LayoutOptions.CenterAndExpand };
            IneBack.SetBinding(Image.SourceProperty, "ImageBack");
            ineBackGrid.Children.Add(IneBack);
            IneBackVisible = new Image
            {
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Source = ImageSource.FromFile("ine_back.png")
            };
            IneBackVisible.SetBinding(VisualElement.IsVisibleProperty, "HasNoImageBack");
            ineBackGrid.Children.Add(IneBackVisible);
            ImagenIneBack.Content = ineBackGrid;
            contenidoGrid.Children.Add(ImagenIneBack);

            var rotarIneBackButton = new SfButton
            {
                CornerRadius = new Thickness(100),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Text = (string)FindApplicationResource("Rotar"),
                FontFamily = (string)FindApplicationResource("FontIcons"),
                FontSize = 28,
                Margin = new Thickness(0, -7, -7, 0)
            };
            Grid.SetRow(rotarIneBackButton, 6);
            rotarIneBackButton.SetDynamicResource(SfButton.BackgroundColorProperty, "PrimaryColor");
            rotarIneBackButton.SetBinding(SfButton.CommandProperty, "RotarIneBackCommand");
            rotarIneBackButton.SetBinding(VisualElement.IsVisibleProperty, "HasIneBackBytes");
            contenidoGrid.Children.Add(rotarIneBackButton);

            var navegacionGrid = new Grid
            {
                Margin = new Thickness(0, 10, 0, 0),
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(navegacionGrid, 7);
            navegacionGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("Operacion", converter: operacionAltaConverter));
            navegacionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            navegacionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var atrasButton = new SfButton
            {
                Style = (Style)FindApplicationResource("SfMainButtonStyle"),
                FontFamily = (string)FindApplicationResource("FontIcons"),
                Text = "Atrás"
            };
            Grid.SetColumn(atrasButton, 0);
            atrasButton.SetBinding(SfButton.CommandProperty, "AtrasCommand");
            navegacionGrid.Children.Add(atrasButton);

            var siguienteButton = new SfButton
            {
                Style = (Style)FindApplicationResource("SfMainButtonStyle"),
                FontFamily = (string)FindApplicationResource("FontIcons"),
                Text = "Siguiente"
            };
            Grid.SetColumn(siguienteButton, 1);
            siguienteButton.SetBinding(SfButton.CommandProperty, "ContinuarCommand");
            navegacionGrid.Children.Add(siguienteButton);
            contenidoGrid.Children.Add(navegacionGrid);

            var guardarButton = new SfButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = (Style)FindApplicationResource("SfMainButtonStyle"),
                FontFamily = (string)FindApplicationResource("FontIcons"),
                Text = "Guardar"
            };
            Grid.SetRow(guardarButton, 7);
            guardarButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("Operacion", converter: operacionEditarConverter));
            guardarButton.SetBinding(SfButton.CommandProperty, "EditarCommand");
            contenidoGrid.Children.Add(guardarButton);

            contenidoBorder.Content = contenidoGrid;
            mainGrid.Children.Add(contenidoBorder);

            var activityIndicator = new CustomActivityIndicator
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(activityIndicator, 1);
            activityIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            mainGrid.Children.Add(activityIndicator);

            Content = mainGrid;
        }
    }
}
