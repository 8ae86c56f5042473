using Xamarin.Forms;

namespace BRADENOR
{
    /// <summary>
    /// The ListView that UIFactory builds, with the caching strategy chosen at construction.
    /// </summary>
    public class BindableListView : ListView
    {
        public BindableListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
        {
        }
    }
}
