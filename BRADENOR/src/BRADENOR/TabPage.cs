/*
 * Builds a tab host: a content area and a tab strip in one stack whose orientation follows the
 * page orientation. The tab strip reads its tab view models from ViewModels and its selection from
 * CurrentPageIndex. When the size changes, the content area shows the selected tab's page content
 * and keeps the other pages one width away. Orientation changes pass to the stack, the tab strip
 * and every child page that is a ContentPageBase.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

namespace BRADENOR {
    public class TabPage : ContentPageBase {

        private StackLayout StackContent;

        private TabGridView TabGrid;

        /// <summary>
        /// ContentStack is assigned in CreateContentContainer and holds the Content views of the
        /// tab pages.
        /// </summary>
        public Grid ContentStack { get; private set; }

        /// <summary>
        /// TabPageWidth is the last width used for layout, after the horizontal reduction. It stops
        /// repeated size calls with the same width from doing the layout again.
        /// </summary>
        public double TabPageWidth { get; private set; }

        public TabPage() : base() {
            // The page title follows the bound Product.Title, not a fixed string.
            this.SetBinding(Page.TitleProperty, new Binding("Product.Title"));
        }

        protected override void OnSizeAllocated(double width, double height) {
            base.OnSizeAllocated(width, height);

            if(this.PageOrientation == StackOrientation.Horizontal) {
                width -= 56;
            }

            // Layout only runs after content exists, for a positive width, and when the width has
            // moved by more than EPSILON.
            if(this.ContentStack != null && width > 0 && Math.Abs(TabPageWidth - width) > EPSILON) {
                TabPageWidth = width;

                List<BradenorTabViewModelBase> viewModels = TabGrid.Source;
                int viewModelCount = viewModels.Count;

                // When the child count differs from the number of view models, the content area is
                // reset to just the selected page's content. Otherwise each page is kept in place and
                // unselected pages are shifted one full width to the right. For example, with
                // width 400 and index 1 selected, pages 0 and 2 get TranslationX 400.
                if (this.ContentStack.Children.Count != viewModelCount) {
                    ContentStack.Children.Clear();
                    if(viewModelCount > 0) {
                        // This relies on SelectedIndex being a valid index whenever there is at
                        // least one view model.
                        ContentStack.Children.Add((viewModels[TabGrid.SelectedIndex].Page as ContentPage).Content);
                    }
                } else {
                    for (int i = 0; i < viewModelCount; i++) {
                        (viewModels[i].Page as ContentPage).Content.TranslationX = TabGrid.SelectedIndex == i ? 0 : width;
                    }
                }
            }
        }

        protected override void OnOrientationChanged(StackOrientation orientation) {
            base.OnOrientationChanged(orientation);
            this.SetOrientation(orientation);
        }

        /// <summary>
        /// Storing PageOrientation first makes anything read later, such as CreatePageContent, use
        /// the new value.
        /// </summary>
        public void SetOrientation(StackOrientation orientation) {
            this.PageOrientation = orientation;
            this.ChangeOrientation(orientation);
        }

        private void ChangeOrientation(StackOrientation orientation) {
            // TabGrid is created inside the StackContent initializer, so once StackContent is set
            // TabGrid is set too, and the RequestOrientation call is reached with it present.
            if(this.StackContent != null) {
                this.StackContent.Orientation = orientation;
                TabGrid.RequestOrientation(orientation);
            }
            if(this.TabGrid != null) {
                // Only child pages that are ContentPageBase get the new orientation; other page
                // types are skipped.
                foreach (BradenorTabViewModelBase viewModel in this.TabGrid.Source) {
                    if(viewModel.Page is ContentPageBase) {
                        (viewModel.Page as ContentPageBase).RequestPageOrientation(orientation);
                    }
                }
            }
        }

        protected View CreateContentContainer() {
            // ContentStack is a grid with no spacing, so page contents placed in it overlap in one
            // cell, and OnSizeAllocated moves them with TranslationX.
            ContentStack = new Grid { RowSpacing = 0, ColumnSpacing = 0};
            
            return new Grid {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    { ContentStack, 0, 0 }
                }
            };
        }

        protected View CreateTabsContainer() {
            TabGrid = new TabGridView() {
                BackgroundColor = Theme.BradenorDarkGrey,
                TintColor = Theme.BradenorWhite,
                SelectedColor = Theme.BradenorRed
            };

            // The tab strip gets the current orientation before its bindings are set, so its first
            // layout matches the page.
            TabGrid.RequestOrientation(this.PageOrientation);

            TabGrid.SetBinding(TabGridView.SourceProperty, new Binding("ViewModels"));
            TabGrid.SetBinding(TabGridView.SelectedIndexProperty, new Binding("CurrentPageIndex"));

            return TabGrid;
        }

        protected override View CreatePageContent() {
            // The content container is listed before the tab strip, so the tabs come after the
            // content in the stack's direction. Both helpers must run here because the orientation
            // and size handlers use the fields they assign.
            StackContent = new StackLayout {
                Orientation = this.PageOrientation,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Children = {
                    this.CreateContentContainer(),
                    this.CreateTabsContainer()
                }
            };

            return StackContent;
        }
    }
}
