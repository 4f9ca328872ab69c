// Stand-in for the Syncfusion Essential Studio core controls (SfBorder, SfGradientView,
// OnPlatformOrientationThickness) and its licence provider: only the members the app calls,
// built on Xamarin.Forms so the app's pages run on the stand-in phone.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.Licensing
{
    /// <summary>Stand-in: the call is accepted as written; it makes no key and validates nothing.</summary>
    public static class SyncfusionLicenseProvider
    {
        public static void RegisterLicense(string licenseKey)
        {
        }
    }
}

namespace Syncfusion.XForms.Border
{
    /// <summary>A content view with a border: colour, width, corner radius, shadow and dashes.</summary>
    public class SfBorder : ContentView
    {
        /// <summary>
        /// These values are only stored: the stub draws no border, shadow or dashes, unlike
        /// SfBorder.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(SfBorder), Color.Default);
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(SfBorder), 1d);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(Thickness), typeof(SfBorder), default(Thickness));
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(SfBorder), false);
        public static readonly BindableProperty DashArrayProperty = BindableProperty.Create(nameof(DashArray), typeof(double[]), typeof(SfBorder), null);

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public Thickness CornerRadius { get => (Thickness)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public double[] DashArray { get => (double[])GetValue(DashArrayProperty); set => SetValue(DashArrayProperty, value); }
    }
}

namespace Syncfusion.XForms.Graphics
{
    public abstract class SfGradientBrush : BindableObject
    {
    }

    public class SfGradientStop : BindableObject
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(SfGradientStop), Color.Default);
        public static readonly BindableProperty OffsetProperty = BindableProperty.Create(nameof(Offset), typeof(double), typeof(SfGradientStop), 0d);

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public double Offset { get => (double)GetValue(OffsetProperty); set => SetValue(OffsetProperty, value); }
    }

    public class SfLinearGradientBrush : SfGradientBrush
    {
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; } = new Point(1, 0);
        public ObservableCollection<SfGradientStop> GradientStops { get; set; } = new ObservableCollection<SfGradientStop>();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var stop in GradientStops)
            {
                SetInheritedBindingContext(stop, BindingContext);
            }
        }
    }

    /// <summary>A view painted with a gradient brush.</summary>
    public class SfGradientView : ContentView
    {
        /// <summary>
        /// The brush is only stored and handed the binding context; nothing paints the gradient
        /// here, unlike SfGradientView.
        /// </summary>
        public static readonly BindableProperty BackgroundBrushProperty = BindableProperty.Create(nameof(BackgroundBrush), typeof(SfGradientBrush), typeof(SfGradientView), null,
            propertyChanged: (b, o, n) => { if (n is SfGradientBrush brush) SetInheritedBindingContext(brush, b.BindingContext); });

        public SfGradientBrush BackgroundBrush { get => (SfGradientBrush)GetValue(BackgroundBrushProperty); set => SetValue(BackgroundBrushProperty, value); }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BackgroundBrush != null)
            {
                SetInheritedBindingContext(BackgroundBrush, BindingContext);
            }
        }
    }
}

namespace Syncfusion.XForms.Core
{
    /// <summary>A thickness per idiom and orientation; the stand-in phone is a phone held upright.</summary>
    public class OnPlatformOrientationThickness
    {
        public Thickness PhonePortrait { get; set; }
        public Thickness PhoneLandscape { get; set; }
        public Thickness TabletPortrait { get; set; }
        public Thickness TabletLandscape { get; set; }
        public Thickness Desktop { get; set; }

        /// <summary>
        /// Landscape and Desktop values are never used here: a tablet gets TabletPortrait and any
        /// other idiom gets PhonePortrait, whatever the orientation.
        /// </summary>
        public static implicit operator Thickness(OnPlatformOrientationThickness value)
        {
            return Device.Idiom == TargetIdiom.Tablet ? value.TabletPortrait : value.PhonePortrait;
        }
    }
}
