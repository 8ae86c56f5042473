// Stand-in for Xamarin.FFImageLoading(.Forms), which no registry serves here: CachedImage is a plain
// Xamarin.Forms Image holding the loading options that the app sets; ITransformation marks a transformation.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
        string Key { get; }
    }
}

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public TimeSpan? CacheDuration { get; set; }
        public ImageSource LoadingPlaceholder { get; set; }
        public ImageSource ErrorPlaceholder { get; set; }
        public bool DownsampleToViewSize { get; set; }
        public List<Work.ITransformation> Transformations { get; set; } = new List<Work.ITransformation>();
    }
}
