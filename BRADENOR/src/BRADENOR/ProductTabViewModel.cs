/*
 * Drives a product's detail screen as three tabs: info, promotions and files, in that order, so
 * index 2 is the files tab. DoLoadData fetches the product detail once and passes it out.
 * Acceptable files become FileModel items, specification text is split into lines, and the detail
 * object goes to the info and promo view models. The toolbar is rebuilt when the page is created,
 * when a tab is selected and when the favourite is toggled. The favourite icon is always shown,
 * and the files-menu icon only on the files tab.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;
using Xamarin.Forms.Renvetro.ViewModels;
using Ninject;

namespace BRADENOR
{
    /// <summary>
    /// Defines a view model containing a product file.
    /// </summary>
    public class ProductTabViewModel : TabViewModel
    {
        /// <summary>
        /// Handles the files tab.
        /// </summary>
        ProductFilesViewModel productFilesViewModel;

        /// <summary>
        /// Handles the product promotion informations.
        /// </summary>
        ProductPromoViewModel productPromoViewModel;

        /// <summary>
        /// Handles the product specific information tab.
        /// </summary>
        ProductInfoViewModel productInfoViewModel;


        /// <summary>
        /// The <see cref="FilesManager"/> object to download and delete dowloaded files.
        /// </summary>
        /// <value>The files manager.</value>
        [Inject]
        public FilesManager FilesManager { get; set; }

        /// <summary>
        /// The product related to the current view.
        /// </summary>
        /// <value>The product.</value>
        public ProductItemModel Product { get; private set; }

        /// <summary>
        /// Creates the instance.
        /// </summary>
        /// <param name="product">Product.</param>
        public ProductTabViewModel (ProductItemModel product)
        {
            Product = product;
        }

        /// <summary>
        /// The list order fixes the tab indices: info 0, promo 1, files 2, and InitToolbarIcon
        /// relies on files being at 2. Only the files view model receives the product when it is
        /// created.
        /// </summary>
        protected override List<BradenorTabViewModelBase> InitViewModels()
        {
            productInfoViewModel = CreateViewModel<ProductInfoViewModel>();
            productFilesViewModel = CreateViewModel<ProductFilesViewModel>(Product);
            productPromoViewModel = CreateViewModel<ProductPromoViewModel>();

            return new List<BradenorTabViewModelBase>
            {
                productInfoViewModel, productPromoViewModel, productFilesViewModel
            };
        }

        protected override async Task<LoadDataResult> DoLoadData()
        {
            var response = await Api.GetProductDetail(Product.Id);

            // Nothing is passed to the tabs unless the request succeeds and carries data.
            if (response.IsOK && response.Data != null)
            {
                // Only files whose Mimetype is in FileModel.AcceptableMimeTypes are kept. Each is
                // wrapped with the files manager, localization and current product title, and its
                // selection goes to the files view model's OnItemSelected.
                productFilesViewModel.InitFiles(
                    response.Data.Files
                        .FindAll(f => FileModel.AcceptableMimeTypes.Contains(f.Mimetype))
                        .ConvertAll(
                            c => new FileModel(c, FilesManager, Localization, Product.Title)
                            {
                                OnSelected = productFilesViewModel.OnItemSelected
                            }));

                // init Specification
                response.Data.Specification.ForEach(
                    spec =>
                    {
                        spec.ContentList = CreateSpecificationList(spec.Content);
                    });
                
                Product.Title = response.Data.Title;
                productInfoViewModel.Product = response.Data; 
                productInfoViewModel.GalleryImages = response.Data?.Images.ConvertAll(
                    item => new ProductGalleryImageItemModel {Url = item.Url});
                productPromoViewModel.Init(response.Data);
                // Copies the category from the list model onto the detail object, the same
                // instance the info view model now holds.
                response.Data.Category = Product.Category;
            }
            else
            {
                // On failure or empty data, only Error() is raised; the base load still runs below
                // and its result is returned either way.
                Error();
            }

            return await base.DoLoadData();
        }

        List<string> CreateSpecificationList(string content)
        {
            // Splits on '\n' only and keeps empty entries: "A\nB\n" gives A, B and an empty last
            // entry, and text with "\r\n" keeps the '\r' on each line.
            var contents = content.Split('\n');
            if (contents == null || contents.Length == 0)
            {
                return null;
            }

            return new List<string>(contents);
        }

        Command mToggleFavourite;
        /// <summary>
        /// Gets the command to toggle favourite.
        /// </summary>
        /// <value>The toggle favourite.</value>
        public Command ToggleFavourite
        {
            get
            {
                // Created once and cached. The toggle runs first and the redraw after it, so the
                // toolbar picks its icon from the updated IsFavourite.
                return mToggleFavourite ?? (mToggleFavourite = new Command(() =>
                    {
                        Product.OnFavouriteToggle(Product);
                        InitToolbarIcon(Page);
                    }));
            }
        }

        Command mFilesMenu;
        /// <summary>
        /// Gets the command to start adding files to the product.
        /// </summary>
        /// <value>The upload files.</value>
        public Command FilesMenu
        {
            get
            {
                return mFilesMenu ?? (mFilesMenu = new Command(() =>
                {
                    // Forwards to the files tab's menu command with a null parameter; the toolbar
                    // item bound here is added only while the files tab is current.
                    productFilesViewModel.MenuCommand.Execute(null);
                }));
            }
        }

        protected override Page CreatePage()
        {
            var page = base.CreatePage();

            // Builds the toolbar on the page just created, passed in directly rather than read
            // through Page.
            InitToolbarIcon(page);

            return page;
        }

        protected override void OnTabPageSelected()
        {
            // The base tab model sets CurrentPageIndex before calling this, so the files-tab check
            // in InitToolbarIcon sees the newly chosen tab.
            InitToolbarIcon(Page);
        }

        void InitToolbarIcon(Page page)
        {
            if (page == null || Product == null)
            {
                return;
            }

            // Clearing first stops repeated calls from piling up duplicate icons.
            page.ToolbarItems.Clear();

            var factory = new UIFactory();

            if (Product.IsFavourite)
            {
                // iOS and other platforms use different icon names. The binding paths are strings,
                // so they must match the command property names.
                page.ToolbarItems.Add(factory.ToolbarIcon(
                    Localization.GetText("HintRemoveFavourite"),
                        Device.OS == TargetPlatform.iOS ? "ic_favorite" : "ic_favorite_red",
                        new Binding("ToggleFavourite")));
            }
            else
            {
                page.ToolbarItems.Add(factory.ToolbarIcon(
                    Localization.GetText("HintAddFavourite"),
                        Device.OS == TargetPlatform.iOS ? "ic_favorite_border_white" : "ic_favorite_border_red",
                        new Binding("ToggleFavourite")));
            }

            if (CurrentPageIndex == 2)
            {
                page.ToolbarItems.Add(factory.ToolbarIcon(
                    Localization.GetText("ToolbarItemMenu"), "ic_insert_drive_file_white", new Binding("FilesMenu")));
            }
        }
    }
}
