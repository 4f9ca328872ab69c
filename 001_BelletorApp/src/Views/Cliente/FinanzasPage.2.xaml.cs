using Xamarin.Forms;

namespace Belletor.App.Views.Cliente {
    public partial class FinanzasPage : ContentPage {
    	/// <summary>
    	/// Each read of this property builds a new DataTemplate.
    	/// </summary>
    	private DataTemplate MovimientosHeaderTemplate => new DataTemplate(() => {
    		var grid = new Grid {
    			BackgroundColor = Color.Transparent
    		};
    		// Equal star weights give each column half the width.
    		grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
    		grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });

    		var label = new Label {
    			FontFamily = GetStaticResource("Montserrat-SemiBold"),
    			Padding = new Thickness(5, 0, 5, 0),
    			Text = "Movimiento",
    			FontAttributes = FontAttributes.Bold,
    			FontSize = 14,
    			HorizontalOptions = LayoutOptions.Start,
    			VerticalOptions = LayoutOptions.End
    		};
    		// No column is set, so this stays in column 0.
    		Grid.SetRow(label, 0);
    		// A dynamic resource, so the colour follows later changes to PrimaryColor.
    		label.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
    		grid.Children.Add(label);

    		var label0 = new Label {
    			LineBreakMode = LineBreakMode.NoWrap,
    			FontFamily = GetStaticResource("Montserrat-SemiBold"),
    			Padding = new Thickness(5, 0, 5, 0),
    			Text = "Monto + Comisión",
    			FontAttributes = FontAttributes.Bold,
    			FontSize = 14,
    			HorizontalOptions = LayoutOptions.End,
    			VerticalOptions = LayoutOptions.End
    		};
    		Grid.SetRow(label0, 0);
    		Grid.SetColumn(label0, 1);
    		label0.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
    		grid.Children.Add(label0);

    		return grid;
    	});

    	/// <summary>
    	/// Page resources are checked before application resources, so a page-level key overrides
    	/// the app one. A missing or non-string value gives null, and the label then keeps the
    	/// default font.
    	/// </summary>
    	private string GetStaticResource(string key) {
    		if (Resources != null && Resources.TryGetValue(key, out var value)) {
    			return value as string;
    		}
    		if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value)) {
    			return value as string;
    		}
    		return null;
    	}
    }
}
