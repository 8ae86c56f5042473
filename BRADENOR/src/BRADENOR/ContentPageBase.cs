/*
 * Base for the app's content pages. InitContent gets the subclass's view from CreatePageContent
 * and layers it with a busy spinner in one grid cell, switching between them on PageIsBusy from
 * the binding context. Error and empty views are added to that same cell on demand, so they can
 * only appear after InitContent has run. Size changes become portrait or landscape switches that
 * update the shared UIFactory orientation and call OnOrientationChanged for subclasses. While
 * shown, a page sets the root page's side-menu gesture from CanOpenSideMenu, and it enables the
 * gesture again when it leaves.
 */
using System;
using FFImageLoading.Forms;
using Ninject;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Renvetro;
using Page = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;
using VisualElement = Xamarin.Forms.VisualElement;

namespace BRADENOR
{
    public abstract class ContentPageBase : ContentPage
    {
        /// <summary>
        /// Tolerance for treating two sizes as equal in OnSizeAllocated.
        /// </summary>
        public static readonly float EPSILON = 0.0001f;

        /// <summary>
        /// Last accepted size; both start at 0, so the first real allocation always counts as a
        /// change.
        /// </summary>
        private double LastWidth, LastHeight;

        /// <summary>
        /// Orientation the page lays out for; seeded from UIFactory in InitContent and updated by
        /// OnSizeAllocated and RequestPageOrientation.
        /// </summary>
        public StackOrientation PageOrientation;

        #region UI
        
        protected abstract View CreatePageContent();

        /// <summary>
        /// Set as Content by InitContent; while it is null, the show and hide methods below leave
        /// the layout untouched.
        /// </summary>
        private Grid PageGridContent;
        private View PageErrorView;
        private View PageEmptyView;

        #endregion


        [Inject] public ILocalization Localization { get; set; }
        [Inject] public IUIFactory UIFactory { get; set; }

        /// <summary>
        /// Cleared only by AsDetailPage; subclasses may override CanOpenSideMenu instead.
        /// </summary>
        private bool mCanOpenSideMenu = true;

        public virtual bool CanOpenSideMenu
        {
            get
            {
                return mCanOpenSideMenu;
            }
        }

        protected ContentPageBase()
        {
            // Keeps iOS content inside the safe area, clear of notches and system bars.
            Page.SetUseSafeArea(On<iOS>(), true);
        }

        public void InitContent()
        {
            // Set before CreatePageContent runs, so implementations can read the current
            // orientation.
            PageOrientation = UIFactory.CurrentOrientation;

            View content = CreatePageContent();

            content.SetBinding(VisualElement.IsVisibleProperty, new Binding("PageIsLoading"));

            View loadingIndicator = new ActivityIndicator
            {
                Color = Theme.BradenorDarkGrey,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // Content shows exactly when PageIsBusy is false and the spinner exactly when it is
            // true, so one flag swaps them.
            content.SetBinding(VisualElement.IsVisibleProperty, new Binding("PageIsBusy", BindingMode.Default, new BoolInverter()));

            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("PageIsBusy"));
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("PageIsBusy"));

            PageGridContent = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };
            // Both occupy cell 0,0; the spinner, added second, draws over the content.
            PageGridContent.Children.Add(content, 0, 0);
            PageGridContent.Children.Add(loadingIndicator, 0, 0);

            Content = PageGridContent;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Sizes under 0.1 in either direction are ignored and leave the stored size unchanged.
            if (width < 0.1f || height < 0.1f)
            {
                return;
            }
            else
            {
                // Only a real size change is considered; repeated allocations of the same size do
                // nothing.
                if (Math.Abs(width - LastWidth) > EPSILON ||
                    Math.Abs(height - LastHeight) > EPSILON)
                {
                    LastWidth = width;
                    LastHeight = height;

                    // Wider than tall means landscape, so a square counts as portrait: 800 by 400
                    // gives Horizontal and 400 by 400 gives Vertical. OnOrientationChanged fires
                    // only when the result differs from PageOrientation, and the shared UIFactory
                    // orientation is updated too.
                    if (width > height)
                    {
                        if (PageOrientation != StackOrientation.Horizontal)
                        {
                            UIFactory.CurrentOrientation = StackOrientation.Horizontal;
                            PageOrientation = StackOrientation.Horizontal;
                            OnOrientationChanged(PageOrientation);
                        }
                    }
                    else
                    {
                        if (PageOrientation != StackOrientation.Vertical)
                        {
                            UIFactory.CurrentOrientation = StackOrientation.Vertical;
                            PageOrientation = StackOrientation.Vertical;
                            OnOrientationChanged(PageOrientation);
                        }
                    }
                }
            }
        }

        protected virtual void OnOrientationChanged(StackOrientation orientation)
        {
        }

        /// <summary>
        /// Sets the orientation and always calls OnOrientationChanged, without touching UIFactory
        /// or the stored size; a later differing size allocation can switch it back.
        /// </summary>
        public void RequestPageOrientation(StackOrientation orientation)
        {
            PageOrientation = orientation;
            OnOrientationChanged(orientation);
        }

        /// <summary>
        /// These let other code run the appearing and disappearing logic, including the side-menu
        /// gesture handling, directly.
        /// </summary>
        public void InvokeOnAppearing()
        {
            OnAppearing();
        }

        public void InvokeOnDisappearing()
        {
            OnDisappearing();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Does nothing when no root page is set.
            if (App.RootPage != null)
            {
                App.RootPage.IsGestureEnabled = CanOpenSideMenu;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (App.RootPage != null)
            {
                // Enables the gesture again whatever it was before this page appeared.
                App.RootPage.IsGestureEnabled = true;
            }
        }

        /// <summary>
        /// Forbids the side menu for this page and returns the page for chaining; it takes effect
        /// at the next OnAppearing.
        /// </summary>
        public ContentPageBase AsDetailPage()
        {
            mCanOpenSideMenu = false;

            return this;
        }

        /// <summary>
        /// Shows reload view.
        /// </summary>
        public void ShowError()
        {
            // The error view is built lazily and added once, over the content and spinner in the
            // same cell, so repeated calls don't stack copies.
            if (PageErrorView == null)
                PageErrorView = CreateErrorView();
            if (PageGridContent != null && !PageGridContent.Children.Contains(PageErrorView))
            {
                PageGridContent.Children.Add(PageErrorView, 0, 0);
            }
        }

        /// <summary>
        /// Hides reload view.
        /// </summary>
        public void HideError()
        {
            if (PageErrorView == null) return;
            if (PageGridContent != null)
            {
                PageGridContent.Children.Remove(PageErrorView);
                // Dropping the reference makes the next ShowError build a fresh view; if there's
                // no grid, the reference is kept.
                PageErrorView = null;
            }
        }

        /// <summary>
        /// Shows empty page.
        /// </summary>
        public void ShowEmptyPage(string text)
        {
            // The text is set even when the view is already shown, so repeated calls update the
            // message. The cast relies on CreateEmptyView returning a ContentView whose Content is
            // a Label.
            if (PageEmptyView == null)
                PageEmptyView = CreateEmptyView();

            ((Label)(PageEmptyView as ContentView).Content).Text = text;
            if (PageGridContent != null && !PageGridContent.Children.Contains(PageEmptyView))
            {
                PageGridContent.Children.Add(PageEmptyView, 0, 0);
            }
        }

        /// <summary>
        /// Hides empty page.
        /// </summary>
        public void HideEmptyPage()
        {
            if (PageEmptyView == null) return;
            if (PageGridContent != null)
            {
                PageGridContent.Children.Remove(PageEmptyView);
                // As with the error view, the next ShowEmptyPage builds a new one.
                PageEmptyView = null;
            }
        }

        protected View CreateErrorView()
        {
            Label errorLabel = UIFactory.CreateLabel(Theme.BradenorLightGrey, Localization.GetText("ErrorPageLabel"), 14, true, LineBreakMode.WordWrap);
            errorLabel.HorizontalTextAlignment = TextAlignment.Center;

            // Filling the cell with an opaque white background, it hides the content and spinner
            // beneath it.
            ContentView content = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = Theme.BaseLayoutPadding,
                BackgroundColor = Color.White
            };

            // Icon, message, a Reload button bound to ReloadPageCommand, then a spacer of toolbar
            // height that shifts the visible group above true centre.
            StackLayout layout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Vertical,
                Children =
                {
                    UIFactory.Icon(Theme.BradenorLightGrey, ImageResource.Get("ic_loading_error.png"), null, Theme.IconSizeLarge),
                    errorLabel,
                    UIFactory.Button("Reload", new Binding("ReloadPageCommand"), null),
                    UIFactory.VerticalSpace(Theme.GetToolbarHeight(true)),
                },
                Spacing = 16
            };

            content.Content = layout;
            return content;
        }


        protected View CreateEmptyView()
        {
            Label emptyLabel = UIFactory.CreateLabel(Theme.BradenorLightGrey, null , 14, true, LineBreakMode.WordWrap);
            emptyLabel.HorizontalTextAlignment = TextAlignment.Center;
            emptyLabel.HorizontalOptions = LayoutOptions.Center;
            emptyLabel.VerticalOptions = LayoutOptions.Center;

            // InputTransparent lets touches reach the content beneath, so, unlike the error view,
            // the message overlays without blocking it.
            return new ContentView
            {
                InputTransparent = true,
                Padding = Theme.BaseLayoutPadding,
                Content = emptyLabel
            };
        }
    }
}
