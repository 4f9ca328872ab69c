// Stand-in for Syncfusion's SfListView: only the members the app calls. It lays out one view a
// item from ItemTemplate, in a vertical stack under the HeaderTemplate's view, and raises ItemTapped/TapCommand and
// LoadMoreCommand when the phone taps an item or scrolls to the end (TapItem, LoadMore).
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum AutoFitMode { None, Height, DynamicHeight }
    public enum LoadMoreOption { None, Manual, Auto, AutoOnScroll }
    public enum LoadMorePosition { Top, Bottom }

    public class ItemTappedEventArgs : System.EventArgs
    {
        public ItemTappedEventArgs(object itemData) { ItemData = itemData; }
        public object ItemData { get; }
    }

    public class SfListView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), null, propertyChanged: OnItemsSourceChanged);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView), null, propertyChanged: (b, o, n) => ((SfListView)b).Refresh());
        public static readonly BindableProperty HeaderTemplateProperty = BindableProperty.Create(nameof(HeaderTemplate), typeof(DataTemplate), typeof(SfListView), null, propertyChanged: (b, o, n) => ((SfListView)b).ShowHeader());
        public static readonly BindableProperty LoadMoreCommandProperty = BindableProperty.Create(nameof(LoadMoreCommand), typeof(ICommand), typeof(SfListView), null);
        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(SfListView), null);
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfListView), null, BindingMode.TwoWay);

        /// <summary>
        /// Every item gets its own view in a stack that does not scroll, unlike SfListView, which
        /// scrolls.
        /// </summary>
        readonly StackLayout items = new StackLayout { Spacing = 0 };
        readonly ContentView header = new ContentView();

        public SfListView()
        {
            Content = new StackLayout { Spacing = 0, Children = { header, items } };
        }

        public event System.EventHandler<ItemTappedEventArgs> ItemTapped;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
        public ICommand LoadMoreCommand { get => (ICommand)GetValue(LoadMoreCommandProperty); set => SetValue(LoadMoreCommandProperty, value); }
        public ICommand TapCommand { get => (ICommand)GetValue(TapCommandProperty); set => SetValue(TapCommandProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        /// <summary>
        /// AutoFitMode, LoadMoreOption, LoadMorePosition, IsScrollBarVisible, ItemSpacing and
        /// SelectionBackgroundColor are only stored; nothing here reads them.
        /// </summary>
        public AutoFitMode AutoFitMode { get; set; }
        public LoadMoreOption LoadMoreOption { get; set; }
        public LoadMorePosition LoadMorePosition { get; set; }
        public bool IsScrollBarVisible { get; set; }
        public Thickness ItemSpacing { get; set; }
        public Color SelectionBackgroundColor { get; set; }

        /// <summary>The views laid out for the items, in order.</summary>
        public System.Collections.Generic.IList<View> ItemViews => items.Children;

        /// <summary>The user taps the item at this index.</summary>
        public void TapItem(int index)
        {
            var args = new ItemTappedEventArgs(items.Children[index].BindingContext);
            SelectedItem = args.ItemData;
            ItemTapped?.Invoke(this, args);
            if (TapCommand?.CanExecute(args) == true)
            {
                TapCommand.Execute(args);
            }
        }

        /// <summary>The user scrolls the list to its end.</summary>
        public void LoadMore()
        {
            // LoadMoreOption is not checked, so the command runs even when it is None, which in
            // SfListView turns loading more off.
            if (LoadMoreCommand?.CanExecute(null) == true)
            {
                LoadMoreCommand.Execute(null);
            }
        }

        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (SfListView)bindable;
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= list.OnCollectionChanged;
            }
            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += list.OnCollectionChanged;
            }
            list.Refresh();
        }

        void ShowHeader() => header.Content = HeaderTemplate?.CreateContent() as View;

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Device.BeginInvokeOnMainThread(Refresh);

        void Refresh()
        {
            items.Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
            {
                return;
            }
            foreach (var item in ItemsSource)
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var content = template.CreateContent();
                var view = content is ViewCell cell ? cell.View : (View)content;
                view.BindingContext = item;
                items.Children.Add(view);
            }
        }
    }
}
