[assembly: Xamarin.Forms.Dependency(typeof(BRADENOR.Droid.VersionService))]
namespace BRADENOR.Droid
{
    public class VersionService : IVersionService
    {
        public string GetAppVersion()
        {
            return typeof(VersionService).Assembly.GetName().Version.ToString(3);
        }
    }
}
