using System;
using System.Threading.Tasks;
using Belletor.App.Controls;
using Belletor.App.Controls.HybridWebView;
using Belletor.App.Globals;
using Belletor.App.Helpers.Collections;
using Belletor.App.Models;
using Belletor.App.Models.Credito.Enums;
using Belletor.App.Properties;
using Belletor.App.Services.Creditos;
using Belletor.App.ViewModels.Ajustes;
using Belletor.App.ViewModels.Creditos;
using Belletor.App.ViewModels.Pagos;
using Belletor.App.Views.Common;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using GridLength = Xamarin.Forms.GridLength;
using View = Xamarin.Forms.View;

namespace Belletor.App.Views.Promotor
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistorialPromotorPage : ContentPage
    {
        private HistorialViewModel viewModel;

        private StackLayout TitleStack;
        private new StackLayout Title;
        private StackLayout Search;
        private SfButton BackToTitle;
        private BorderlessEntry SearchEntry;
        private SfButton DoSearch;
        private SfButton SearchButton;
        
        public HistorialPromotorPage()
        {
            InitializeComponent();
            this.SetValue(iOSSpecific.Page.UseSafeAreaProperty, true);
        }

        private void InitializeComponent()
        {
            var resources = Application.Current.Resources;

            this.SetValue(iOSSpecific.Page.UseSafeAreaProperty, true);

            var root = new Grid();
            root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var gradient = new SfGradientView
            {
                Style = (Style) resources["ActionBarGradientStyle"]
            };
            Grid.SetRow(gradient, 0);
            root.Children.Add(gradient);

            var navigation = new MainLabelNavigation();
            Grid.SetRow(navigation, 0);
            navigation.SetValue(MainLabelNavigation.LabelTextProperty, "Historial");
            navigation.SetValue(MainLabelNavigation.IsVisibleMenuProperty, false);
            root.Children.Add(navigation);

            TitleStack = new StackLayout
            {
                Padding = new Thickness(16, 8),
                HeightRequest = 64,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            Grid.SetRow(TitleStack, 1);
            TitleStack.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");

            Title = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = true,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var titleLabel = new Label
            {
                Margin = new Thickness(16, 0),
                FontFamily = (string) resources["Montserrat-Medium"],
                FontSize = 16,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                LineHeight = 1.25,
                Text = "Créditos",
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            titleLabel.SetDynamicResource(Label.TextColorProperty, "Gray-900");
            Title.Children.Add(titleLabel);
            TitleStack.Children.Add(Title);

            Search = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };

            BackToTitle = new SfButton
            {
                Style = (Style) resources["NavigationBarButtonStyle"],
                Text = (string) resources["Back"]
            };
            BackToTitle.Clicked += BackToTitle_Clicked;
            Search.Children.Add(BackToTitle);

            var searchBorder = new SfBorder
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            searchBorder.SetDynamicResource(VisualElement.StyleProperty, "SfBorderStyle");

            SearchEntry = new BorderlessEntry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Placeholder = "Buscar por Nombre, RFC o No. Crédito",
                Keyboard = Keyboard.Text,
                ReturnType = ReturnType.Search,
                Style = (Style) resources["SearchEntryStyle"]
            };
            SearchEntry.SetBinding(Entry.TextProperty, "Busqueda");
            SearchEntry.SetBinding(Entry.ReturnCommandProperty, "BuscarCommand");
            searchBorder.Content = SearchEntry;
            Search.Children.Add(searchBorder);

            DoSearch = new SfButton
            {
                FontFamily = (string) resources["FontIcons"],
                CornerRadius = new Thickness(5),
                FontSize = 20,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = (string) resources["Search"]
            };
            DoSearch.SetDynamicResource(SfButton.BackgroundColorProperty, "PrimaryColor");
            DoSearch.Clicked += DoSearch_OnClicked;
            Search.Children.Add(DoSearch);
            TitleStack.Children.Add(Search);

            SearchButton = new SfButton
            {
                IsVisible = true,
                FontFamily = (string) resources["FontIcons"],
                CornerRadius = new Thickness(5),
                FontSize = 20,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = (string) resources["Search"]
            };
            SearchButton.SetDynamicResource(SfButton.BackgroundColorProperty, "PrimaryColor");
            SearchButton.Clicked += SearchButton_Clicked;
            TitleStack.Children.Add(SearchButton);
            root.Children.Add(TitleStack);

            var listContainer = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(listContainer, 2);

            var listView = new Syncfusion.ListView.XForms.SfListView
            {
                AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.Height,
                IsScrollBarVisible = false,
                ItemSpacing = new Thickness(0, 5, 0, 0),
                SelectionBackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand,
                LoadMorePosition = Syncfusion.ListView.XForms.LoadMorePosition.Bottom,
                LoadMoreOption = Syncfusion.ListView.XForms.LoadMoreOption.AutoOnScroll,
                ItemTemplate = new DataTemplate(LoadDataTemplate)
            };
            listView.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(10, 0, 10, 0));
            listView.SetBinding(Syncfusion.ListView.XForms.SfListView.ItemsSourceProperty, "CreditosPromotor");
            listView.SetBinding(Syncfusion.ListView.XForms.SfListView.LoadMoreCommandProperty, "BuscarPaginaCommand");
            listView.ItemTapped += SfListView_OnItemTapped;
            listContainer.Children.Add(listView);
            root.Children.Add(listContainer);

            var activityIndicator = new CustomActivityIndicator
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(activityIndicator, 0);
            Grid.SetRowSpan(activityIndicator, 3);
            activityIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            root.Children.Add(activityIndicator);

            Content = root;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A new view model is created on every appearance, so returning from a pushed page
            // reloads the list and drops any search text or loaded pages.
            BindingContext = viewModel = new HistorialViewModel();
        }
        
        #region SearchView Methods
        public async void SearchButton_Clicked(object sender, EventArgs e)
        {
            // The search bar replaces the title in the same row; only one of the two is visible at
            // a time.
            Title.IsVisible = false;
            Search.IsVisible = true;

            await DoSearchAsync();
        }

        public async void BackToTitle_Clicked(object sender, EventArgs e)
        {
            // The refresh runs before the search text is cleared, so it uses the text that was
            // typed and the cleared text is only used by the next search.
            await DoSearchAsync();
            Search.IsVisible = false;
            Title.IsVisible = true;
            viewModel.Busqueda = string.Empty;
        }

        public async void DoSearch_OnClicked(object sender, EventArgs e)
        {
            await DoSearchAsync();
            Search.IsVisible = false;
            Title.IsVisible = true;
        }

        /// <summary>
        /// Button searches all go through the view model's state refresh; the entry's return key
        /// calls BuscarCommand directly instead.
        /// </summary>
        async Task DoSearchAsync()
        {
            await viewModel.RefreshContratosByState();
        }
        #endregion
        
        public void SfListView_OnItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (sender is Syncfusion.ListView.XForms.SfListView listView)
            {
                if (listView.SelectedItem != null)
                {
                    var procesoCreditosViewModel = new ProcesoCreditosViewModel();
                    // The cast yields null for any item that is not a CreditoModel, and the next
                    // line reads its state.
                    var selectedItem = listView.SelectedItem as CreditoModel;
                    if (selectedItem.Estado.Equals(nameof(ECreditoEstado.activo)))
                    {
                        procesoCreditosViewModel.CurrentCredit = CreditocCajerosMethods.GetCajero(selectedItem.Id);
                        procesoCreditosViewModel.Itermediario = new DatosRegionales();
                        procesoCreditosViewModel.BindingContext = this;
                        EUResultadosDesembolsoPage cajeroModel =
                            new EUResultadosDesembolsoPage(procesoCreditosViewModel);
                        procesoCreditosViewModel.BackToSearch = () => Navigation.PushAsync(new SearchPromotorPage());

                        // A credit started on this device resumes the disbursement in place;
                        // otherwise the disbursement results page is opened.
                        if (selectedItem.EsMismoDispositivo)
                        {
                            procesoCreditosViewModel.Desembolso();
                            procesoCreditosViewModel.IsBusy = false;
                        }
                        else
                        {
                            procesoCreditosViewModel.IsBusy = false;
                            Navigation.PushAsync(cajeroModel);
                        }
                    }
                    else
                    {
                        Navigation.PushAsync(
                            new EUDetailsPromotor(selectedItem, (int) ModalAdvertenciaType.Consulta));
                    }

                    // Clearing the selection lets the same item be tapped again; this runs only
                    // when an item was selected.
                    listView.SelectedItem = null;
                }
            }
        }

        public class Hybridview_OnNavigationRequested : HybridWebViewNavigationEventArgs
        {
            public Hybridview_OnNavigationRequested(string uri) : base(uri)
            {
            }

            /// <summary>
            /// This hides the base Uri and is separate from the value passed to the base
            /// constructor.
            /// </summary>
            public new string Uri { get; set; }
        }
    }
}
