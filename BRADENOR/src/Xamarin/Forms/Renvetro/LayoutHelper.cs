/*
 * Builds layouts from compact arguments. CreateGrid makes a Grid whose rows and columns come from
 * arrays of integer weights. The WrapToRelativeLayout overloads make RelativeLayouts that stack
 * full-size views and pin a title strip across the bottom, sized as a fraction of the height. Both
 * overloads use the same constraints; the longer one adds a background view underneath.
 */
using System;

namespace Xamarin.Forms.Renvetro {
    public static class LayoutHelper {

        public static Grid CreateGrid(int[] columnWeights, int[] rowWeights) {
            // Spacing is set to zero so that weighted cells meet without gaps.
            Grid grid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };

            for (int i = 0; i < columnWeights.Length; i++) {
                // A negative weight marks an Auto column, sized to its content, and its absolute
                // value goes into the GridLength. Other weights become star shares: with {1, 2,
                // -1}, the first two columns split the space left after the auto column into one
                // third and two thirds.
                if (columnWeights[i] < 0) grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(Math.Abs(columnWeights[i]), GridUnitType.Auto) });
                else grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(columnWeights[i], GridUnitType.Star) });
            }

            for (int i = 0; i < rowWeights.Length; i++) {
                // Rows follow the same sign rule as columns.
                if (rowWeights[i] < 0) grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(Math.Abs(rowWeights[i]), GridUnitType.Auto) });
                else grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(rowWeights[i], GridUnitType.Star) });
            }

            return grid;
        }

        public static RelativeLayout WrapToRelativeLayout(View backgroundImage, View image, View bottomTitle, float bottomTitleRatio) {
            var layout = new RelativeLayout();

            // Children are added from back to front, so later views draw on top: the background
            // first, then the image, then the title.
            layout.Children.Add(backgroundImage,
                                   Constraint.Constant(0),
                                   Constraint.Constant(0),
                                   Constraint.RelativeToParent((RelativeLayout rl) => { return rl.Width; }),
                                   Constraint.RelativeToParent((RelativeLayout rl) => { return rl.Height; })
            );

            layout.Children.Add(image,
                                    Constraint.Constant(0),
                                    Constraint.Constant(0),
                                    Constraint.RelativeToParent((RelativeLayout rl) => { return rl.Width; }),
                                    Constraint.RelativeToParent((RelativeLayout rl) => { return rl.Height; })
            );

            layout.Children.Add(bottomTitle,
                Constraint.Constant(0),
                Constraint.RelativeToParent((RelativeLayout rl) => { return (1.0f - bottomTitleRatio) * rl.Height; }),
                Constraint.RelativeToParent((RelativeLayout rl) => { return rl.Width; }),
                Constraint.RelativeToParent((RelativeLayout rl) => { return bottomTitleRatio * rl.Height; })
            );

            return layout;
        }

        public static RelativeLayout WrapToRelativeLayout(View image, View bottomTitle, float bottomTitleRatio) {
            var layout = new RelativeLayout();

            // Works like the three-view overload without the background layer; the image fills the
            // whole layout.
            layout.Children.Add(image,
                                    Constraint.Constant(0),
                                    Constraint.Constant(0),
                                    Constraint.RelativeToParent((RelativeLayout rl) => { return rl.Width; }),
                                    Constraint.RelativeToParent((RelativeLayout rl) => { return rl.Height; })
            );

            layout.Children.Add(bottomTitle,
                Constraint.Constant(0),
                Constraint.RelativeToParent((RelativeLayout rl) => { return (1.0f - bottomTitleRatio) * rl.Height; }),
                Constraint.RelativeToParent((RelativeLayout rl) => { return rl.Width; }),
                Constraint.RelativeToParent((RelativeLayout rl) => { return bottomTitleRatio * rl.Height; })
            );

            return layout;
        }

    }
}
