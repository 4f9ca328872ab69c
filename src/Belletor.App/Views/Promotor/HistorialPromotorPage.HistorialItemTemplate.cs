/*
 * Builds, in code, the list-row cell for the promoter history page: a ViewCell holding a rounded
 * border, a shadowed frame and a two-column grid with three bound text rows on the left and an
 * avatar column on the right. LoadDataTemplate creates each view, sets layout and theme values,
 * binds text, visibility, colors and the photo URI to properties of the row's binding context,
 * then nests the views from the inside out and returns the cell. FindResource resolves resource
 * keys once, while the tree is built, searching parentValues in order before the application
 * resources, so parentValues should be set before LoadDataTemplate runs if page-level resources
 * are to take priority.
 */
using System;
using Belletor.App.Controls;
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Belletor.App.Views.Promotor
{
    public partial class HistorialPromotorPage : ContentPage
    {
        private sealed partial class HistorialItemTemplate
        {
            /// <summary>
            /// Elements searched in order by FindResource before it falls back to application
            /// resources; when null, only the application dictionary is searched.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Each call builds a fresh view tree and name scope, so no views are shared between
            /// the cells it returns.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var viewCell = new ViewCell();
                // The name scope is attached to the cell so that the name registered for the photo
                // source below is local to this cell; a second call gets its own scope and cannot
                // hit a duplicate-name registration.
                INameScope nameScope = new NameScope();
                NameScope.SetNameScope(viewCell, nameScope);

                var outerBorder = new SfBorder
                {
                    Padding = new Thickness(0),
                    Margin = new Thickness(0, 3),
                    BorderWidth = 0,
                    CornerRadius = new Thickness(10, 10, 0, 0)
                };
                // SetDynamicResource keeps the property tied to the key, so replacing "Gray-White"
                // at runtime recolors existing cells, unlike FindResource values, which are copied
                // once.
                outerBorder.SetDynamicResource(SfBorder.BackgroundColorProperty, "Gray-White");

                var rootGrid = new Grid();

                var frame = new CustomShadowFrame
                {
                    Padding = new Thickness(10)
                };
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Secondary");
                frame.SetDynamicResource(Frame.BorderColorProperty, "Secondary");
                frame.SetValue(CustomShadowFrame.BorderWidthProperty, 1);
                frame.CornerRadius = 10;
                frame.HasShadow = true;
                frame.HorizontalOptions = LayoutOptions.FillAndExpand;
                frame.VerticalOptions = LayoutOptions.FillAndExpand;

                var grid = new Grid();
                // The Auto row sizes to the client name, the two star rows split the remaining
                // height equally, and column 0 takes whatever width the Auto avatar column leaves.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var clienteLabel = new Label();
                Grid.SetRow(clienteLabel, 0);
                Grid.SetColumn(clienteLabel, 0);
                clienteLabel.SetBinding(Label.TextProperty, "Cliente");
                clienteLabel.FontSize = 19;
                clienteLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
                // Long client names stay on one line and end with an ellipsis.
                clienteLabel.MaxLines = 1;
                clienteLabel.LineBreakMode = LineBreakMode.TailTruncation;
                grid.Children.Add(clienteLabel);

                var creditoLabel = new Label();
                Grid.SetRow(creditoLabel, 1);
                Grid.SetColumn(creditoLabel, 0);
                creditoLabel.SetBinding(Label.TextProperty, "IdCredito");
                creditoLabel.FontSize = 20;
                creditoLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
                creditoLabel.MaxLines = 3;
                creditoLabel.LineBreakMode = LineBreakMode.TailTruncation;
                grid.Children.Add(creditoLabel);

                var fechaLabel = new Label();
                Grid.SetRow(fechaLabel, 2);
                Grid.SetColumn(fechaLabel, 0);
                fechaLabel.SetBinding(Label.TextProperty, "FechaString");
                fechaLabel.FontSize = 16;
                fechaLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
                fechaLabel.MaxLines = 3;
                fechaLabel.LineBreakMode = LineBreakMode.TailTruncation;
                grid.Children.Add(fechaLabel);

                var avatarGrid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetRow(avatarGrid, 0);
                // Spanning all three rows lets the avatar column use the full height of the text
                // block.
                Grid.SetRowSpan(avatarGrid, 3);
                Grid.SetColumn(avatarGrid, 1);
                avatarGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                avatarGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var avatarIcon = new Label();
                // If a key is missing, FindResource returns null and the string cast yields null
                // rather than throwing.
                avatarIcon.Text = (string)FindResource("AvatarIcon");
                avatarIcon.FontFamily = (string)FindResource("FontIcons");
                avatarIcon.FontSize = 70;
                avatarIcon.VerticalOptions = LayoutOptions.FillAndExpand;
                avatarIcon.VerticalTextAlignment = TextAlignment.Center;
                avatarIcon.HorizontalOptions = LayoutOptions.FillAndExpand;
                avatarIcon.HorizontalTextAlignment = TextAlignment.Center;
                Grid.SetRow(avatarIcon, 0);
                avatarGrid.Children.Add(avatarIcon);

                // The photo border is added after the icon in the same row, so when it is visible
                // it is drawn over the icon; when HasFotoCliente is false, only the icon shows.
                var photoBorder = new SfBorder
                {
                    Margin = new Thickness(15, 0, 0, 10)
                };
                Grid.SetRow(photoBorder, 0);
                photoBorder.SetDynamicResource(SfBorder.BackgroundColorProperty, "Gray-100");
                // The unboxing cast requires "PrimaryColor" to resolve to a Color; a null result
                // from FindResource would throw here.
                photoBorder.BorderColor = (Color)FindResource("PrimaryColor");
                photoBorder.BorderWidth = 2;
                photoBorder.CornerRadius = new Thickness(55);
                photoBorder.HasShadow = true;
                photoBorder.HeightRequest = 90;
                photoBorder.HorizontalOptions = LayoutOptions.StartAndExpand;
                photoBorder.VerticalOptions = LayoutOptions.StartAndExpand;
                // Fixed 90 by 90 size, with a 15-unit left and 10-unit bottom margin inside the
                // avatar cell.
                photoBorder.WidthRequest = 90;
                photoBorder.SetBinding(VisualElement.IsVisibleProperty, "HasFotoCliente");

                var photoImage = new Image
                {
                    Aspect = Aspect.AspectFill
                };
                photoImage.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-200");
                // The 80 by 80 image is 10 units smaller than its 90-unit border, and AspectFill
                // crops the picture to fill that square.
                photoImage.HeightRequest = 80;
                photoImage.WidthRequest = 80;

                var profilePicture = new UriImageSource();
                nameScope.RegisterName("ProfilePicture", profilePicture);
                // StyleId is filled in only when nothing set it earlier, and then it matches the
                // registered name.
                if (profilePicture.StyleId == null)
                {
                    profilePicture.StyleId = "ProfilePicture";
                }
                profilePicture.SetBinding(UriImageSource.UriProperty, "FotoCliente");
                // Downloaded images are reused from the cache for up to 14 days before being
                // fetched again.
                profilePicture.CacheValidity = TimeSpan.FromDays(14);
                profilePicture.CachingEnabled = true;
                photoImage.Source = profilePicture;
                photoBorder.Content = photoImage;
                avatarGrid.Children.Add(photoBorder);

                var estatusStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(estatusStack, 1);

                var estatusBorder = new SfBorder
                {
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(5, 1),
                    BorderWidth = 0,
                    CornerRadius = new Thickness(10),
                    Margin = new Thickness(0, 0, 10, 0)
                };
                // The pill color is bound to the item rather than to a theme key, so each row can
                // show its own status color.
                estatusBorder.SetBinding(SfBorder.BackgroundColorProperty, "EstatusHistorialColor");

                var estatusLabel = new Label();
                estatusLabel.FontFamily = (string)FindResource("Montserrat-Medium");
                estatusLabel.FontSize = 10;
                estatusLabel.SetBinding(Label.TextProperty, "EstatusHistorialText");
                estatusLabel.SetDynamicResource(Label.TextColorProperty, "Gray-White");

                // Assembly runs from the innermost view outward: label, pill, stack, avatar grid,
                // item grid, frame, root grid, outer border, cell.
                estatusBorder.Content = estatusLabel;
                estatusStack.Children.Add(estatusBorder);
                avatarGrid.Children.Add(estatusStack);
                grid.Children.Add(avatarGrid);
                frame.Content = grid;
                rootGrid.Children.Add(frame);
                outerBorder.Content = rootGrid;
                viewCell.View = outerBorder;
                return viewCell;
            }

            /// <summary>
            /// Returns the first match, so an earlier entry in parentValues shadows later ones and
            /// the application dictionary; entries that are not VisualElements are skipped.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (object parent in parentValues)
                    {
                        if (parent is VisualElement element
                            && element.Resources != null
                            && element.Resources.TryGetValue(key, out object value))
                        {
                            // An OnPlatform<string> is converted through its implicit string
                            // conversion to the value for the running platform, so callers casting
                            // to string get a plain string; other values are returned unchanged.
                            return value is OnPlatform<string> font ? (string)font : value;
                        }
                    }
                }

                // The null-conditional covers the case where no Application is running yet.
                if (Application.Current?.Resources != null
                    && Application.Current.Resources.TryGetValue(key, out object appValue))
                {
                    return appValue is OnPlatform<string> appFont ? (string)appFont : appValue;
                }

                // Reached only when no searched dictionary holds the key.
                return null;
            }
        }
    }
}
