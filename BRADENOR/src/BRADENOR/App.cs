/*
 * Starts the application. The App constructor registers services in the Ninject kernel, restores
 * UserData from isolated storage, starts creating the SQLite tables and hooks the notification
 * service's token changes. GetMainPage builds one shared root page with its side menu, and
 * OpenPage uses that page to route a launch request by type and id. ChangeToken and PushToken keep
 * the push token persisted and resend it to the API until the server accepts it.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Ninject;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

namespace BRADENOR
{
    public class LaunchParams
    {
        public string Type { get; set; }
        public string Id { get; set; }
    }

    public class App : BaseApp
    {
        public static BradenorRootPage RootPage { get; private set; }

        private LaunchParams LaunchNotification;

        public App()
        {
            // Singleton, so every ApiBase.Call reuses one client.
            Kernel.Bind<HttpClient>().To<HttpClient>().InSingletonScope();
            Kernel.Bind<ILocalization>().ToConstant(new LocalizationManagerIoC(new System.Collections.Generic.List<System.Reflection.Assembly> { typeof(App).Assembly }));

            // The loaded value goes to UserData's copy constructor, which keeps defaults for null.
            // The singleton scope makes every Kernel.Get<UserData> return that one instance, which
            // ChangeToken and PushToken update.
            var userData = new Xamarin.Forms.Renvetro.Utils.IsolatedStoragePersistor<UserData>().Load( typeof( UserData ).FullName );
            Kernel.Bind<UserData>().To<UserData>().InSingletonScope().WithConstructorArgument<UserData>( userData );
            Kernel.Bind<FilesManager>().To<FilesManager>().InSingletonScope();

            Kernel.Bind<IPageFactory>().To<PageFactory>();
            Kernel.Bind<IViewModelFactory>().To<ViewModelFactory>();
            Kernel.Bind<IUIFactory>().To<UIFactory>();
            Kernel.Bind<IApi>().To<API>();
            Kernel.Bind<SideMenuViewModel>().To<SideMenuViewModel>().InSingletonScope();

            InitDB();

            var notificationService = DependencyService.Get<INotificationService>();
            // Hooked before the current token is checked, so later changes also reach ChangeToken;
            // UserData must already be bound here.
            notificationService.OnChanged = (token) =>
            {
                ChangeToken(token);
            };

            if (notificationService.Token != null)
                ChangeToken(notificationService.Token);
        }

        /// <summary>
        /// async void: the constructor does not wait, so tables may not exist yet when first used;
        /// a failure is logged.
        /// </summary>
        private async void InitDB()
        {
            try
            {
                var dbConnection = DependencyService.Get<ISQLiteService>().GetConnection(ApiConst.ProductFilesDB);

                var tableFiles = await dbConnection.GetTableInfoAsync("File");

                if (tableFiles == null || tableFiles.Count == 0)
                    await dbConnection.CreateTableAsync<Models.File>();

                var tableFavouriteItems = await dbConnection.GetTableInfoAsync("FavouriteItems");

                if (tableFavouriteItems == null || tableFavouriteItems.Count == 0)
                    await dbConnection.CreateTableAsync<Models.FavouriteItems>();

                await dbConnection.CloseAsync();
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Renvetro.Log.Console(ex.ToString());
            }
        }

        public override Page GetMainPage()
        {
            // RootPage is static and built once; later calls return the same page.
            if (RootPage != null)
                return RootPage;

            var viewModelFactory = Kernel.Get<IViewModelFactory>();
            var sideMenuVM = viewModelFactory.GetSideMenuViewModel();
            sideMenuVM.CreateSideMenuItems();

            RootPage = new BradenorRootPage(sideMenuVM);
            // Links the side menu back to the root page that hosts it.
            sideMenuVM.RootNavigation = RootPage;

            return RootPage;
        }

        public async void OpenPage(string type, string id)
        {
            // Replaces MainPage when it is not the shared root page, so routing always acts on
            // that page.
            if(RootPage == null || this.MainPage != RootPage)
            {
                MainPage = GetMainPage();
            }

            var sideMenuVM = RootPage.SideMenuViewModel as SideMenuViewModel;
			var viewModelFactory = Kernel.Get<IViewModelFactory>();

            // Polls every millisecond until the side menu reports a current view model, before
            // switching pages.
            while( sideMenuVM.CurrentViewModel == null )
                await System.Threading.Tasks.Task.Delay( 1 );

            // For "product" and "news", a non-empty id must be decimal integer text for int.Parse
            // before the detail page is pushed. "exhibition" ignores the id, and any other type
            // does nothing.
            switch (type)
            {
                case "product":
                    // Menu changes and page pushes run on the UI thread.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        sideMenuVM.OpenPage((int)SIDEPAGE_ITEM.PRODUCTS);

                        if (!string.IsNullOrEmpty(id))
                            await viewModelFactory.GetViewModel<ProductTabViewModel>(new ProductItemModel() { Id = int.Parse(id) }).Show(sideMenuVM.GetCurrentNavigation(), false);
                    });

                    break;
                case "news":
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        sideMenuVM.OpenPage((int)SIDEPAGE_ITEM.FEED);
                        if (!string.IsNullOrEmpty(id))
                            await viewModelFactory.GetViewModel<FeedDetailViewModel>(new NewsFeedItemModel() { Id = int.Parse(id) }).Show(sideMenuVM.GetCurrentNavigation(), false);
                    });

                    break;
                case "exhibition":
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        sideMenuVM.OpenPage((int)SIDEPAGE_ITEM.EXHIBITIONS);
                    });

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns early only when this same token is already synced. An unsynced token, even an
        /// unchanged one, is stored again and pushed, which retries an earlier failed push.
        /// </summary>
        public void ChangeToken(string token)
        {
            var data = Xamarin.Forms.Renvetro.BaseApp.CurrentApp.Kernel.Get<UserData>();
            if (data.IsTokenSynced && data.Token == token)
                return;

            data.Token = token;
            data.IsTokenSynced = false;
            // Persisted before pushing so an unsynced token survives a restart.
            data.Persist();

            PushToken(data);
        }

        async void PushToken(UserData data)
        {
            Log.LogDebug(string.Format("SYNC TOKEN: {0}", data));

            // A null or empty token is stored but never sent.
            if (data.IsTokenSynced || string.IsNullOrEmpty(data.Token))
                return;

            try
            {
                var response = await BaseApp.CurrentApp.Kernel.Get<IApi>().PushToken(data.Token);
                // Only a success response marks the token synced; failures and exceptions leave it
                // unsynced for the next ChangeToken.
                if (response.IsOK)
                {
                    data.IsTokenSynced = true;
                    data.Persist();
                }
            }
            catch (Exception e)
            {
            }
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {

        }

        protected override void OnResume()
        {
        }

        public UserData GetUserData()
        {
            return Kernel.Get<UserData>();
        }
    }
}
