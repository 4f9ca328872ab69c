// Stand-in for Syncfusion's SfRotator: only the members the app calls. It lays out one view an
// item from ItemTemplate, in a vertical stack, keeps SelectedIndex within the items, and raises
// SelectedIndexChanged and ItemTapped when the phone taps an item (TapItem).
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfRotator.XForms
{
    public enum NavigationDirection { Horizontal, Vertical }
    public enum NavigationStripMode { Dots, Thumbnail }
    public enum NavigationStripPosition { Bottom, Top, Left, Right }

    public class SelectedIndexChangedEventArgs : EventArgs
    {
        public SelectedIndexChangedEventArgs(int index) { Index = index; }
        public int Index { get; }
    }

    public class SfRotator : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable<object>), typeof(SfRotator), null, propertyChanged: (b, o, n) => ((SfRotator)b).Refresh());
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfRotator), null, propertyChanged: (b, o, n) => ((SfRotator)b).Refresh());
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfRotator), 0, BindingMode.TwoWay,
            coerceValue: (b, v) => ((SfRotator)b).Clamp((int)v),
            propertyChanged: (b, o, n) => ((SfRotator)b).SelectedIndexChanged?.Invoke(b, new SelectedIndexChangedEventArgs((int)n)));
        public static readonly BindableProperty SelectedDotColorProperty = BindableProperty.Create(nameof(SelectedDotColor), typeof(Color), typeof(SfRotator), Color.Default);
        public static readonly BindableProperty UnselectedDotColorProperty = BindableProperty.Create(nameof(UnselectedDotColor), typeof(Color), typeof(SfRotator), Color.Default);

        /// <summary>
        /// All items are stacked at once rather than shown one at a time with swiping, as in
        /// SfRotator.
        /// </summary>
        readonly StackLayout items = new StackLayout { Spacing = 0 };

        public SfRotator()
        {
            Content = items;
        }

        public event EventHandler ItemTapped;
        public event EventHandler<SelectedIndexChangedEventArgs> SelectedIndexChanged;

        public IEnumerable<object> ItemsSource { get => (IEnumerable<object>)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public Color SelectedDotColor { get => (Color)GetValue(SelectedDotColorProperty); set => SetValue(SelectedDotColorProperty, value); }
        public Color UnselectedDotColor { get => (Color)GetValue(UnselectedDotColorProperty); set => SetValue(UnselectedDotColorProperty, value); }
        /// <summary>
        /// These and the dot colours are only stored; no navigation strip, dots or sliding is drawn
        /// here, unlike SfRotator.
        /// </summary>
        public int NavigationDelay { get; set; }
        public NavigationDirection NavigationDirection { get; set; }
        public NavigationStripMode NavigationStripMode { get; set; }
        public NavigationStripPosition NavigationStripPosition { get; set; }

        /// <summary>The views laid out for the items, in order.</summary>
        public IList<View> ItemViews => items.Children;

        /// <summary>The user taps the item at this index: it becomes the selected one, then ItemTapped.</summary>
        public void TapItem(int index)
        {
            SelectedIndex = index;
            ItemTapped?.Invoke(this, EventArgs.Empty);
        }

        int Clamp(int index)
        {
            var count = ItemsSource?.Count() ?? 0;
            return count == 0 ? index : Math.Max(0, Math.Min(index, count - 1));
        }

        void Refresh()
        {
            items.Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
            {
                return;
            }
            foreach (var item in ItemsSource)
            {
                var view = (View)ItemTemplate.CreateContent();
                view.BindingContext = item;
                items.Children.Add(view);
            }
            SelectedIndex = Clamp(SelectedIndex);
        }
    }
}
