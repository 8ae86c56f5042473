/*
 * Builds image references by name. With platformSpecific true it returns an app file under
 * "Images/"; otherwise it returns an embedded resource named "Bradenor.Images." plus the name.
 */
using System;
using Xamarin.Forms;

namespace BRADENOR
{
    public static class ImageResource
    {
        public static string Get(string name)
        {
            return String.Format(name);
        }

        public static ImageSource Get(string name, bool platformSpecific)
        {
            if (platformSpecific)
                return ImageSource.FromFile(String.Format("Images/{0}", name));

            return ImageSource.FromResource(String.Format("Bradenor.Images.{0}", name));
        }
    }
}
