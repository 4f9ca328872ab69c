// Stand-in for Syncfusion's SfRangeSlider (namespace Syncfusion.SfRangeSlider.XForms): only the
// members the app calls. It shows its value in an entry, so the phone can type a new one; a new
// Value, kept between Minimum and Maximum as a slider keeps it, raises ValueChanging with it.
using System;
using Xamarin.Forms;

namespace Syncfusion.SfRangeSlider.XForms
{
    public class ValueEventArgs : EventArgs
    {
        public ValueEventArgs(double value) { Value = value; }
        public double Value { get; }
    }

    public class SfRangeSlider : ContentView
    {
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(SfRangeSlider), 0d);
        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(SfRangeSlider), 100d);
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(SfRangeSlider), 0d, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfRangeSlider)b).ValueChanging?.Invoke(b, new ValueEventArgs((double)n)),
            coerceValue: (b, v) => Math.Max(((SfRangeSlider)b).Minimum, Math.Min(((SfRangeSlider)b).Maximum, (double)v)));

        public SfRangeSlider()
        {
            var text = new Entry { Keyboard = Keyboard.Numeric };
            text.SetBinding(Entry.TextProperty, new Binding(nameof(Value), BindingMode.TwoWay, source: this));
            Content = text;
        }

        public event EventHandler<ValueEventArgs> ValueChanging;

        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
    }
}
