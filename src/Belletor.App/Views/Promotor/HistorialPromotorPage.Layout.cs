/*
 * Builds the page's view tree in code: a three-row grid with a gradient action bar, a title bar
 * that switches between a title and a search box, a paged list bound to the credit collection, and
 * a busy overlay spanning every row.
 */
using System;
using System.Threading.Tasks;
using Belletor.App.Controls;
using Belletor.App.Models;
using Belletor.App.Views.Common;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.Graphics;
using Xamarin.Forms;
using iOSSpecific = Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using GridLength = Xamarin.Forms.GridLength;
using View = Xamarin.Forms.View;

namespace Belletor.App.Views.Promotor
{
    public partial class HistorialPromotorPage : ContentPage
    {
        /// <summary>
        /// Title starts visible and Search hidden; these fields keep references so the click
        /// handlers can switch between them.
        /// </summary>
        private StackLayout TitleStack;
        private new StackLayout Title;
        private StackLayout Search;
        private SfButton BackToTitle;
        private BorderlessEntry SearchEntry;
        private SfButton DoSearch;
        private SfButton SearchButton;
        
        // The indexer of Application.Current.Resources skips the dictionary merged by Source (Views/Styles.xaml);
        // TryGetValue, as {StaticResource} does, looks into it.
        private sealed class AppResourceLookup
        {
            /// <summary>
            /// Returns null for a missing key rather than throwing.
            /// </summary>
            public object this[string key] => Application.Current.Resources.TryGetValue(key, out var value) ? value : null;
        }

        private void InitializeComponent()
        {
            var resources = new AppResourceLookup();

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
                FontFamily = (OnPlatform<string>) resources["Montserrat-Medium"],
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
                FontFamily = (OnPlatform<string>) resources["FontIcons"],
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
                FontFamily = (OnPlatform<string>) resources["FontIcons"],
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
                ItemTemplate = new DataTemplate(new HistorialItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate)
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
    }
}
