/*
 * Backs the About tab with commands the page binds to. One records a share click with the
 * analytics service, one pushes the cache screen, and five open fixed social-network pages through
 * the platform via OpenLink. Each command is built on the first read of its property and then kept
 * in its backing field, so every binding gets the same instance.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

namespace BRADENOR
{
    public class AboutViewModel : BradenorTabViewModelBase<AboutPage>
    {
        /// <summary>
        /// Backing fields for the commands, each null until its property is first read.
        /// </summary>
        private Command mShareCommand;
        private Command mCacheCommand;
        private Command mOpenFacebook;
        private Command mOpenInstagram;
        private Command mOpenTwitter;
        private Command mOpenYoutube;
        private Command mOpenLinkedin;

        public AboutViewModel()
        {
        }

        public Command ShareCommand
        {
            get
            {
                // The ?? with assignment builds the command once and returns the stored instance
                // on later reads. The handler only logs a click event with the analytics service
                // taken from DependencyService.
                return mShareCommand ?? (mShareCommand = new Command(async () => 
                {
                    DependencyService.Get<IAnalyticsService>().TrackEvent("About", AnalyticsConsts.ACTION_CLICK, "Share");
                }));
            }
        }

        public Command CacheCommand
        {
            get
            {
                return mCacheCommand ?? (mCacheCommand = new Command(async () =>
                {
                    // Uses Page.Navigation directly rather than the tab Navigation property, which
                    // would route through the parent tab's page once a parent is set.
                    await ViewModelFactory.GetViewModel<CacheViewModel>().Show(Page.Navigation, false);
                }));
            }
        }

        public Command OpenFacebook
        {
            get
            {
                return mOpenFacebook ?? (mOpenFacebook = new Command(() =>
                {
                    OpenLink("https://www.facebook.com/examplecompany");
                }));
            }
        }

        public Command OpenInstagram
        {
            get
            {
                return mOpenInstagram ?? (mOpenInstagram = new Command(() =>
                {
                    OpenLink("https://www.instagram.com/examplecompany/");
                }));
            }
        }

        public Command OpenTwitter
        {
            get
            {
                return mOpenTwitter ?? (mOpenTwitter = new Command(() =>
                {
                    OpenLink("https://twitter.com/examplecompany");
                }));
            }
        }

        public Command OpenYoutube
        {
            get
            {
                return mOpenYoutube ?? (mOpenYoutube = new Command(() =>
                {
                    OpenLink("https://www.youtube.com/user/examplecompany");
                }));
            }
        }

        public Command OpenLinkedin
        {
            get
            {
                return mOpenLinkedin ?? (mOpenLinkedin = new Command(() =>
                {
                    OpenLink("https://www.linkedin.com/company/example-company");
                }));
            }
        }

        /// <summary>
        /// new Uri throws on a malformed string, but every caller passes a fixed absolute address.
        /// Device.OpenUri leaves it to the platform to pick the app that opens it.
        /// </summary>
        private void OpenLink(string url)
        {
            Device.OpenUri(new Uri(url));
        }
    }
}
