using System.Collections.Generic;
using Xamarin.Forms;

namespace BRADENOR
{
    /// <summary>
    /// Tab bar of TabPage: one TabView per tab view model, showing its page's Icon and Title, in a
    /// row under the content in portrait and in a column beside it in landscape. A tap runs the
    /// binding context's OnTabSelected command, since the bound CurrentPageIndex cannot be written
    /// back.
    /// </summary>
    public class TabGridView : Grid
    {
        /// <summary>
        /// Bar height in portrait and width in landscape; TabPage takes the same 56 off the
        /// content width in landscape.
        /// </summary>
        private const double BarSize = 56;

        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(List<BradenorTabViewModelBase>), typeof(TabGridView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((TabGridView)bindable).CreateTabs());

        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(TabGridView), -1,
            propertyChanged: (bindable, oldValue, newValue) => ((TabGridView)bindable).UpdateSelection());

        private readonly List<TabView> Tabs = new List<TabView>();
        private StackOrientation BarOrientation = StackOrientation.Vertical;

        public List<BradenorTabViewModelBase> Source
        {
            get => (List<BradenorTabViewModelBase>)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        /// <summary>
        /// Both colours are read when the tabs are built, so they are set before Source.
        /// </summary>
        public Color TintColor { get; set; }
        public Color SelectedColor { get; set; }

        public TabGridView()
        {
            RowSpacing = 0;
            ColumnSpacing = 0;
        }

        /// <summary>
        /// Takes the page orientation: vertical puts the tabs in a row, horizontal in a column.
        /// </summary>
        public void RequestOrientation(StackOrientation orientation)
        {
            BarOrientation = orientation;
            PlaceTabs();
        }

        private void CreateTabs()
        {
            Tabs.Clear();

            var source = Source;
            if (source != null)
            {
                for (int i = 0; i < source.Count; i++)
                {
                    var args = new TabViewModel.TabArgs { Index = i };
                    var page = source[i].Page;
                    Tabs.Add(new TabView
                    {
                        TintColor = TintColor,
                        SelectedColor = SelectedColor,
                        Icon = page.Icon,
                        Label = page.Title,
                        OnTabSelected = tab => (BindingContext as TabViewModel)?.OnTabSelected.Execute(args)
                    });
                }
            }

            PlaceTabs();
            UpdateSelection();
        }

        private void PlaceTabs()
        {
            Children.Clear();
            ColumnDefinitions.Clear();
            RowDefinitions.Clear();

            bool inRow = BarOrientation == StackOrientation.Vertical;
            HeightRequest = inRow ? BarSize : -1;
            WidthRequest = inRow ? -1 : BarSize;

            for (int i = 0; i < Tabs.Count; i++)
            {
                if (inRow)
                {
                    ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    Children.Add(Tabs[i], i, 0);
                }
                else
                {
                    RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    Children.Add(Tabs[i], 0, i);
                }
            }
        }

        private void UpdateSelection()
        {
            for (int i = 0; i < Tabs.Count; i++)
            {
                Tabs[i].SetSelected(i == SelectedIndex);
            }
        }
    }
}
