/*
 * Shared look-and-feel values for the app: sizes, paddings, font sizes, named colours and brand
 * colours keyed by social network. It also gives a toolbar height that depends on the platform.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace BRADENOR
{
    public static class Theme
    {
        public const float ActionOpacity = 0.25f;

        public const float OverlayOpacity = 0.5f;

        public const float IconSizeSmall = 10;

        public const float IconSize = 24;

        public const float IconSizeMedium = 48;

        public const float IconSizeLarge = 96;

        public const float IconSizeExtraLarge = 128;

        public const float BasePadding = 16;

        public const float BaseHalfPadding = 8;

        public const float BaseQuarterPadding = 4;

        public const float SeparatorSize = 1;

        public const float FontSizeSmall = 10;

        public const float FontSizeMedium = 12;

        public const float FontSize = 14;

        public const float FontSizeLarge = 18;

        public const float DetailImageSize = 256;

        public const float CornerRadius = 6;

        public const float ShadowElevation = 1;

        /// <summary>
        /// A uint length of zero, next to the animation-style values measured as lengths.
        /// </summary>
        public const uint InstantLength = 0;

        /// <summary>
        /// AccentColor and BradenorRed use the same hex value.
        /// </summary>
        public static readonly Color AccentColor = Color.FromHex("FFFF2400");

        public static readonly Color BradenorWhite = Color.FromHex("FFFFFFFF");

        public static readonly Color BradenorBlack = Color.FromHex("FF000000");

        public static readonly Color BradenorDarkGrey = Color.FromHex("FF232323");

        public static readonly Color BradenorRed = Color.FromHex("FFFF2400");

        public static readonly Color BradenorBlue = Color.FromHex("FF017AB3");

        public static readonly Color BradenorLightGrey = Color.FromHex("FF707070");

        /// <summary>
        /// FromRgb takes 0–255 channel values and is fully opaque.
        /// </summary>
        public static readonly Color BradenorVeryLightGrey = Color.FromRgb(251, 251, 251);

        public static readonly Color DisabledLightGrey = Color.FromHex("FFDDDDDD");

        /// <summary>
        /// Static readonly fields are set in textual order. This alias and SocialColor must stay
        /// below the fields they copy, or they would get the default Color instead.
        /// </summary>
        public static readonly Color TextColor = BradenorBlack;

        public static readonly Thickness BaseLayoutPadding = new Thickness(BasePadding);

        public static readonly Thickness BaseListItemPadding = new Thickness(BasePadding, BaseHalfPadding);

        /// <summary>
        /// Lookups are case-sensitive and the indexer throws on a missing key, so callers must use
        /// these exact lowercase names. The six-digit hex entries are read as RRGGBB and come out
        /// opaque.
        /// </summary>
        public static readonly Dictionary<string, Color> SocialColor = new Dictionary<string, Color>
        {
            { "robenews", BradenorRed },
            { "facebook", Color.FromHex("FF39579A") },
            { "instagram", Color.FromHex("FF833AB4") },
            { "twitter", Color.FromHex("FF1DA1F2") },
            { "google", Color.FromHex("FFDD4B39") },
            { "youtube", Color.FromHex("FFCD201F") },
            { "vimeo", Color.FromHex("162221") },
            { "linkedin", Color.FromHex("0077B5") },
            { "rss", Color.FromHex("FFF26522") }
        };

        public static readonly string FileListAutomationId = "FileListAutomationId";

        /// <summary>
        /// On iOS the height is 68 with the offset or 48 (IconSizeMedium) without it. Every other
        /// platform returns 56 and ignores includeOffset.
        /// </summary>
        public static float GetToolbarHeight(bool includeOffset = true)
        {
            if (Device.OS == TargetPlatform.iOS)
            {
                return includeOffset ? 68 : IconSizeMedium;
            }
            else
            {
                return 56;
            }
        }
    }
}
