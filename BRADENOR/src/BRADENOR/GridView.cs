using System;
using System.Collections;
using Xamarin.Forms;

namespace BRADENOR
{
    /// <summary>
    /// A Grid that lays one ItemTemplate view per item of ItemSource, row by row over ColumnCount
    /// star columns, with the item as the view's BindingContext. Without an ItemTemplate it is a
    /// plain Grid whose children the caller places.
    /// </summary>
    public class GridView : Grid
    {
        public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create(nameof(ItemSource), typeof(IEnumerable), typeof(GridView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((GridView)bindable).CreateItems());

        private int mColumnCount = 1;

        /// <summary>
        /// A change rebuilds the items in the new number of columns.
        /// </summary>
        public int ColumnCount
        {
            get => mColumnCount;
            set
            {
                if (value != mColumnCount)
                {
                    mColumnCount = value;
                    CreateItems();
                }
            }
        }

        public Func<View> ItemTemplate { get; set; }

        public IEnumerable ItemSource
        {
            get => (IEnumerable)GetValue(ItemSourceProperty);
            set => SetValue(ItemSourceProperty, value);
        }

        private void CreateItems()
        {
            // Leaves children added by hand alone when the grid is used without a template.
            if (ItemTemplate == null)
                return;

            Children.Clear();
            ColumnDefinitions.Clear();
            RowDefinitions.Clear();

            int columns = Math.Max(1, ColumnCount);
            for (int c = 0; c < columns; c++)
            {
                ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }

            if (ItemSource == null)
                return;

            int i = 0;
            foreach (var item in ItemSource)
            {
                // Each row is as high as its tallest item.
                if (i % columns == 0)
                    RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var view = ItemTemplate();
                view.BindingContext = item;
                Children.Add(view, i % columns, i / columns);
                i++;
            }
        }
    }
}
