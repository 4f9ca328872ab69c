// Stand-in for Syncfusion's SfComboBox: only the members the app calls. It shows the selected
// item's text and lets the phone pick an item by index (Select).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
    public class SelectionChangedEventArgs : System.EventArgs
    {
        public object Value { get; set; }
    }

    public class DropDownButtonSettings
    {
        public View View { get; set; }
    }

    public class SfComboBox : ContentView
    {
        public static readonly BindableProperty DataSourceProperty = BindableProperty.Create(nameof(DataSource), typeof(IEnumerable), typeof(SfComboBox), null, propertyChanged: (b, o, n) => ((SfComboBox)b).SyncSelection());
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfComboBox), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfComboBox)b).ShowSelection());
        public static readonly BindableProperty SelectedValueProperty = BindableProperty.Create(nameof(SelectedValue), typeof(object), typeof(SfComboBox), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfComboBox)b).SyncSelection());
        public static readonly BindableProperty WatermarkProperty = BindableProperty.Create(nameof(Watermark), typeof(string), typeof(SfComboBox), null, propertyChanged: (b, o, n) => ((SfComboBox)b).ShowSelection());
        /// <summary>
        /// Font, text size, colours and border are only stored; the label never applies them,
        /// unlike SfComboBox.
        /// </summary>
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(SfComboBox), null);
        public static readonly BindableProperty TextSizeProperty = BindableProperty.Create(nameof(TextSize), typeof(double), typeof(SfComboBox), 14d);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfComboBox), Color.Default);
        public static readonly BindableProperty WatermarkColorProperty = BindableProperty.Create(nameof(WatermarkColor), typeof(Color), typeof(SfComboBox), Color.Default);
        public static readonly BindableProperty ShowBorderProperty = BindableProperty.Create(nameof(ShowBorder), typeof(bool), typeof(SfComboBox), true);

        /// <summary>
        /// A plain label stands for the box, with no drop-down to open; items are picked only
        /// through Select.
        /// </summary>
        readonly Label text = new Label();

        public SfComboBox()
        {
            Content = text;
        }

        public event System.EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public IEnumerable DataSource { get => (IEnumerable)GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public object SelectedValue { get => GetValue(SelectedValueProperty); set => SetValue(SelectedValueProperty, value); }
        public string Watermark { get => (string)GetValue(WatermarkProperty); set => SetValue(WatermarkProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public double TextSize { get => (double)GetValue(TextSizeProperty); set => SetValue(TextSizeProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color WatermarkColor { get => (Color)GetValue(WatermarkColorProperty); set => SetValue(WatermarkColorProperty, value); }
        public bool ShowBorder { get => (bool)GetValue(ShowBorderProperty); set => SetValue(ShowBorderProperty, value); }
        public string DisplayMemberPath { get; set; }
        public string SelectedValuePath { get; set; }
        public DropDownButtonSettings DropDownButtonSettings { get; set; }

        /// <summary>The items as the drop-down shows them.</summary>
        public IList<string> ItemTexts => Items.Select(TextOf).ToList();

        /// <summary>The user picks the item at this index.</summary>
        public void Select(int index)
        {
            var item = Items[index];
            SelectedItem = item;
            if (SelectedValuePath != null)
            {
                SelectedValue = Member(item, SelectedValuePath);
            }
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs { Value = item });
        }

        List<object> Items => DataSource?.Cast<object>().ToList() ?? new List<object>();

        string TextOf(object item) => (DisplayMemberPath == null ? item : Member(item, DisplayMemberPath))?.ToString();

        static object Member(object item, string path) => item?.GetType().GetProperty(path)?.GetValue(item);

        void SyncSelection()
        {
            if (SelectedValuePath != null && SelectedValue != null)
            {
                var item = Items.FirstOrDefault(i => System.Convert.ToString(Member(i, SelectedValuePath)) == System.Convert.ToString(SelectedValue));
                if (item != null && !Equals(item, SelectedItem))
                {
                    SelectedItem = item;
                }
            }
            ShowSelection();
        }

        void ShowSelection() => text.Text = SelectedItem == null ? Watermark : TextOf(SelectedItem);
    }
}
