/*
 * Builds a finances screen entirely in code. It has a header with two logos, an account statement
 * bound to the view model's EstadoCuenta, a paged list of Movimientos, a modal overlay showing a
 * PDF from UrlPdf, and a busy indicator. The constructor builds the views, then makes a
 * FinanzasViewModel created with the page's Navigation the BindingContext, so every binding made
 * during construction resolves against it. Each appearance runs BuscarCommand, scrolling to the
 * list's end runs BuscarPaginaCommand, and a tapped movement goes to MovimientoClickedCommand. The
 * view-model properties HasItems, ShowModal and IsBusy switch which parts are visible.
 */
using Belletor.App.Converters;
using Belletor.App.Entities;
using Belletor.App.ViewModels.Cliente;
using Belletor.App.Views.Common;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Plugin.DeviceInfo;
using Belletor.App.Controls;
using Belletor.App.Helpers;
using Belletor.App.Views.Templates;
using Xamarin.Forms.Shapes;
using Syncfusion.XForms.ComboBox;
using System.Net.NetworkInformation;

namespace Belletor.App.Views.Cliente
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FinanzasPage : ContentPage
	{
        /// <summary>
        /// Assigned in InitializeComponent but given no Source there; whatever sets the header
        /// image must run after construction.
        /// </summary>
        private Image ImageLogo;
        /// <summary>
        /// Root of the modal content: the PDF viewer in the star row above a back button bound to
        /// HideModalCommand.
        /// </summary>
        private Grid PersonView;
        /// <summary>
        /// Its Source is bound to UrlPdf, so a new value on the view model loads a new document.
        /// </summary>
        private WebView WebViewPdf;

        /// <summary>
        /// The page's handlers call its commands directly rather than through bindings.
        /// </summary>
        private readonly FinanzasViewModel viewModel;

        public FinanzasPage()
        {
            InitializeComponent();

            // ImageLogo only exists after InitializeComponent.
            ImageLogo.Source = Settings.Logo;

            viewModel = new FinanzasViewModel(Navigation);

            // The bindings created in InitializeComponent had no source until this line.
            BindingContext = viewModel;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs every time the page appears, including returning from a movement, so the list
            // is reloaded each time rather than once.
            viewModel.BuscarCommand.Execute(null);

        }

        private void SfListView_OnItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
           
            // Taps on data that isn't a Movimiento are ignored.
            if (e.ItemData is Movimiento movimiento)
            {
                // CanExecute is not checked before Execute.
                viewModel.MovimientoClickedCommand.Execute(movimiento);
            }

        }

        /// <summary>
        /// Children of mainGrid are added in this order: gradient bar, header, content border,
        /// modal border, indicator. Later children draw over earlier ones in the same cell, so the
        /// modal covers row 1 while ShowModal is true, and the indicator, spanning both rows,
        /// covers the whole page while IsBusy is true. The content border's -12 top margin pulls
        /// its rounded corners up into the 70-unit header row. VisibilityConverter is added to page
        /// Resources before the empty label's binding looks it up by key.
        /// </summary>
        private void InitializeComponent()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
            Style = GetStaticResource<Style>("ContentPageStyle");
            Resources.Add("VisibilityConverter", new Converters.VisibilityConverter());

            var mainGrid = new Grid();
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(70) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var actionBar = new SfGradientView
            {
                Style = GetStaticResource<Style>("ActionBarMainStyle")
            };
            Grid.SetRowSpan(actionBar, 1);
            mainGrid.Children.Add(actionBar);

            var headerGrid = new Grid();
            Grid.SetRow(headerGrid, 0);
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var mainLogo = new Image
            {
                Source = ImageSource.FromFile("main_logo.png"),
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(10)
            };
            Grid.SetRow(mainLogo, 0);
            Grid.SetColumn(mainLogo, 0);
            headerGrid.Children.Add(mainLogo);

            ImageLogo = new Image
            {
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(10)
            };
            Grid.SetRow(ImageLogo, 0);
            Grid.SetColumn(ImageLogo, 1);
            headerGrid.Children.Add(ImageLogo);
            mainGrid.Children.Add(headerGrid);

            var contentBorder = new SfBorder
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0, -12, 0, 0),
                BorderWidth = 0,
                CornerRadius = new Thickness(10, 10, 0, 0)
            };
            Grid.SetRow(contentBorder, 1);
            contentBorder.SetDynamicResource(SfBorder.BackgroundColorProperty, "Gray-White");

            var contentGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 5
            };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            contentGrid.Children.Add(CreateTitleLabel("Estado de Cuenta", 0));

            var statementGrid = new Grid { Padding = new Thickness(10) };
            Grid.SetRow(statementGrid, 1);
            statementGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            statementGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            statementGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            statementGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70, GridUnitType.Star) });
            statementGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) });

            statementGrid.Children.Add(CreateCaptionLabel("Salario Reportado:", 0, LineBreakMode.WordWrap));
            var salaryLabel = CreateValueLabel("EstadoCuenta.SalarioDiario", "{0:c2}", 0, 18);
            salaryLabel.MaxLines = 1;
            statementGrid.Children.Add(salaryLabel);

            statementGrid.Children.Add(CreateCaptionLabel("Frecuencia de Pago:", 1, LineBreakMode.TailTruncation));
            statementGrid.Children.Add(CreateValueLabel("EstadoCuenta.Periodicidad", null, 1, 16));

            statementGrid.Children.Add(CreateCaptionLabel("Capacidad Máxima", 2, LineBreakMode.TailTruncation));
            statementGrid.Children.Add(CreateValueLabel("EstadoCuenta.CapacidadMaxima", "{0:c2}", 2, 16));

            statementGrid.Children.Add(CreateCaptionLabel("Disponible Actualmente:", 3, LineBreakMode.TailTruncation));
            statementGrid.Children.Add(CreateValueLabel("EstadoCuenta.CapacidadDisponible", "{0:c2}", 3, 16));

            statementGrid.Children.Add(CreateCaptionLabel("Balance:", 4, LineBreakMode.TailTruncation));
            statementGrid.Children.Add(CreateValueLabel("EstadoCuenta.Balance", "{0:c2}", 4, 16));

            contentGrid.Children.Add(statementGrid);

            contentGrid.Children.Add(CreateTitleLabel("Últimos Movimientos", 2));

            var listView = new SfListView
            {
                Padding = new Thickness(5, 0, 5, 0),
                AutoFitMode = AutoFitMode.Height,
                IsScrollBarVisible = false,
                ItemSpacing = new Thickness(0, 5, 0, 0)
            };
            Grid.SetRow(listView, 3);
            listView.SetBinding(SfListView.ItemsSourceProperty, "Movimientos");
            listView.SelectionBackgroundColor = Color.Transparent;
            listView.VerticalOptions = LayoutOptions.FillAndExpand;
            listView.LoadMoreOption = LoadMoreOption.AutoOnScroll;
            listView.SetBinding(SfListView.LoadMoreCommandProperty, "BuscarPaginaCommand");
            listView.ItemTapped += SfListView_OnItemTapped;
            listView.SetBinding(IsVisibleProperty, "HasItems");

            listView.HeaderTemplate = MovimientosHeaderTemplate;
            listView.ItemTemplate = MovimientoItemTemplate;
            contentGrid.Children.Add(listView);

            var emptyLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "No se encontró ningún movimiento."
            };
            emptyLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
            emptyLabel.FontSize = 18;
            Grid.SetRow(emptyLabel, 3);
            emptyLabel.SetBinding(IsVisibleProperty, new Binding("HasItems", converter: (IValueConverter)Resources["VisibilityConverter"]));
            contentGrid.Children.Add(emptyLabel);

            contentBorder.Content = contentGrid;
            mainGrid.Children.Add(contentBorder);

            var modalBorder = new SfBorder
            {
                Padding = new Thickness(0, 10, 0, 0)
            };
            Grid.SetRow(modalBorder, 1);
            modalBorder.SetDynamicResource(SfBorder.BackgroundColorProperty, "Gray-White");
            modalBorder.BorderWidth = 0;
            modalBorder.CornerRadius = new Thickness(10, 10, 0, 0);
            modalBorder.SetBinding(IsVisibleProperty, "ShowModal");

            PersonView = new Grid
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            PersonView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            PersonView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var pdfGrid = new Grid();
            Grid.SetRow(pdfGrid, 0);

            WebViewPdf = new WebView
            {
                Margin = new Thickness(0, 15, 0, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(WebViewPdf, 0);
            WebViewPdf.SetBinding(WebView.SourceProperty, "UrlPdf");
            pdfGrid.Children.Add(WebViewPdf);
            PersonView.Children.Add(pdfGrid);

            var backButton = new SfButton
            {
                Margin = new Thickness(10),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(backButton, 1);
            backButton.SetBinding(SfButton.CommandProperty, "HideModalCommand");
            backButton.Style = GetStaticResource<Style>("SfMainButtonStyle");
            backButton.FontFamily = GetStaticResource<string>("FontIcons");
            backButton.Text = "Atrás";
            PersonView.Children.Add(backButton);

            modalBorder.Content = PersonView;
            mainGrid.Children.Add(modalBorder);

            var activityIndicator = new CustomActivityIndicator();
            Grid.SetRow(activityIndicator, 0);
            Grid.SetRowSpan(activityIndicator, 2);
            activityIndicator.SetBinding(IsVisibleProperty, "IsBusy");
            activityIndicator.VerticalOptions = LayoutOptions.FillAndExpand;
            activityIndicator.HorizontalOptions = LayoutOptions.FillAndExpand;
            mainGrid.Children.Add(activityIndicator);

            Content = mainGrid;
        }

        /// <summary>
        /// Throws KeyNotFoundException when the key is missing from application resources, and
        /// InvalidCastException when the stored value is not a T.
        /// </summary>
        private static T GetStaticResource<T>(string key)
        {
            // TryGetValue also looks in nested merged dictionaries, as StaticResource does.
            var value = Application.Current.Resources.TryGetValue(key, out var found) ? found : throw new System.Collections.Generic.KeyNotFoundException(key);
            // Fonts are OnPlatform<string> resources; a cast does not apply their conversion.
            return value is OnPlatform<T> onPlatform ? onPlatform : (T)value;
        }

        /// <summary>
        /// Sets the style through the generic lookup, so a missing HeaderBigLabelStyle throws while
        /// the page is being built.
        /// </summary>
        private static Label CreateTitleLabel(string text, int row)
        {
            var label = new Label();
            Grid.SetRow(label, row);
            label.Style = GetStaticResource<Style>("HeaderBigLabelStyle");
            label.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
            label.HorizontalTextAlignment = TextAlignment.Center;
            label.Text = text;
            // Start sizes the label to its text at the left edge, so the centred alignment only
            // shows across wrapped lines.
            label.HorizontalOptions = LayoutOptions.Start;
            label.VerticalOptions = LayoutOptions.FillAndExpand;
            label.VerticalTextAlignment = TextAlignment.Center;
            label.Padding = new Thickness(10);
            return label;
        }

        /// <summary>
        /// Places the label in column 0, which takes 70 of the 100 star units, so long captions
        /// wrap or truncate by lineBreakMode.
        /// </summary>
        private static Label CreateCaptionLabel(string text, int row, LineBreakMode lineBreakMode)
        {
            var label = new Label { Text = text };
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 0);
            label.FontSize = 16;
            // The generic lookup throws when this font key is missing, unlike the header
            // template's lookup, which falls back to null.
            label.FontFamily = GetStaticResource<string>("Montserrat-SemiBold");
            label.SetDynamicResource(Label.TextColorProperty, "Gray-Black");
            label.LineBreakMode = lineBreakMode;
            label.HorizontalOptions = LayoutOptions.StartAndExpand;
            return label;
        }

        /// <summary>
        /// Binds to a path below the page's BindingContext; a null stringFormat shows the raw
        /// value, and "{0:c2}" shows currency in the current culture, e.g. 1234.5 as "$1,234.50".
        /// </summary>
        private static Label CreateValueLabel(string path, string stringFormat, int row, double fontSize)
        {
            var label = new Label();
            Grid.SetRow(label, row);
            Grid.SetColumn(label, 1);
            label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
            label.FontSize = fontSize;
            label.HorizontalOptions = LayoutOptions.StartAndExpand;
            label.SetDynamicResource(Label.TextColorProperty, "Gray-Black");
            // Values sit in the narrow 30-unit column, so long ones end in an ellipsis instead of
            // wrapping.
            label.LineBreakMode = LineBreakMode.TailTruncation;
            return label;
        }

    	/// <summary>
    	/// Each read of this property builds a new DataTemplate.
    	/// </summary>
    	private DataTemplate MovimientosHeaderTemplate => new DataTemplate(() => {
    		// Transparent so the list's own background shows behind the column titles.
    		var grid = new Grid {
    			BackgroundColor = Color.Transparent
    		};
    		// Equal star weights give each column half the width.
    		grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
    		grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });

    		// FontFamily uses the instance lookup below, which can return null.
    		var movimientoLabel = new Label {
    			FontFamily = GetStaticResource("Montserrat-SemiBold"),
    			Padding = new Thickness(5, 0, 5, 0),
    			Text = "Movimiento",
    			FontAttributes = FontAttributes.Bold,
    			FontSize = 14,
    			HorizontalOptions = LayoutOptions.Start,
    			VerticalOptions = LayoutOptions.End
    		};
    		// No column is set, so this stays in column 0.
    		Grid.SetRow(movimientoLabel, 0);
    		// A dynamic resource, so the colour follows later changes to PrimaryColor.
    		movimientoLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
    		grid.Children.Add(movimientoLabel);

    		// NoWrap keeps this title on one line even when its half of the row is narrower than
    		// the text.
    		var montoComisionLabel = new Label {
    			LineBreakMode = LineBreakMode.NoWrap,
    			FontFamily = GetStaticResource("Montserrat-SemiBold"),
    			Padding = new Thickness(5, 0, 5, 0),
    			Text = "Monto + Comisión",
    			FontAttributes = FontAttributes.Bold,
    			FontSize = 14,
    			HorizontalOptions = LayoutOptions.End,
    			VerticalOptions = LayoutOptions.End
    		};
    		Grid.SetRow(montoComisionLabel, 0);
    		// Column 1 is the right half, and End pushes the title to the row's right edge.
    		Grid.SetColumn(montoComisionLabel, 1);
    		montoComisionLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
    		grid.Children.Add(montoComisionLabel);

    		return grid;
    	});

    	/// <summary>
    	/// Page resources are checked before application resources, so a page-level key overrides
    	/// the app one. A missing or non-string value gives null, and the label then keeps the
    	/// default font.
    	/// </summary>
    	private string GetStaticResource(string key) {
    		// Page Resources are consulted first; they hold VisibilityConverter, added in
    		// InitializeComponent.
    		if (Resources != null && Resources.TryGetValue(key, out var value)) {
    			// "as string" yields null for a non-string entry such as an OnPlatform<string>
    			// font, where the generic overload would convert it.
    			return value as string;
    		}
    		// The null-conditional avoids a NullReferenceException if no Application instance
    		// exists yet.
    		if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value)) {
    			return value as string;
    		}
    		return null;
    	}

        /// <summary>
        /// Each read of this property builds a new DataTemplate, and the factory builds a new
        /// border and MovimientosTemplate for every cell, so no view is shared between rows.
        /// </summary>
        private DataTemplate MovimientoItemTemplate => new DataTemplate(() =>
        {
            // Each cell's BindingContext is its Movimiento from the list, which
            // MovimientosTemplate's bindings read.
            var border = new SfBorder
            {
                Margin = new Thickness(5),
                BorderWidth = 1,
                CornerRadius = new Thickness(10),
                HasShadow = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new MovimientosTemplate()
            };
            // Dynamic resources follow later changes to the "Gray-White" entry. Fill and border
            // share that key, so the border matches the background.
            border.SetDynamicResource(SfBorder.BackgroundColorProperty, "Gray-White");
            border.SetDynamicResource(SfBorder.BorderColorProperty, "Gray-White");

            // The border is wrapped in a ViewCell so the item template returns a cell.
            return new ViewCell { View = border };
        });
    }
}
