/*
 * Adds awaitable color animations to Xamarin.Forms views: background color on any View, tint color
 * on TintedImage, and text color on Label. Each method captures the starting color, lets Animate
 * step a blend toward the target, and completes its Task only when the animation's finished
 * callback releases a semaphore.
 */
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BRADENOR
{
    public static class ViewBackgroundColorAnimation
    {
        /// <summary>
        /// A duration of zero, the default, sets the color at once; any positive duration animates
        /// over that many milliseconds.
        /// </summary>
        public static async Task BackgroundColorTo(this View view, Color color, uint duration = 0)
        {
            if (duration > 0)
            {
                // Starts at zero with a maximum of one, so WaitAsync below waits until the
                // finished callback releases it once.
                SemaphoreSlim signal = new SemaphoreSlim(0, 1);
                var initialColor = view.BackgroundColor;
                // Rate 16 is the frame interval in milliseconds. InterpolateTo keeps alpha at 1.0,
                // so a translucent start or target color is shown opaque while animating.
                view.Animate("background_color", new Animation(t => view.BackgroundColor = initialColor.InterpolateTo(color, t)), 16, duration, null, (t, v) => signal.Release());
                await signal.WaitAsync();
            }
            else
                view.BackgroundColor = color;
        }
    }

    public static class TintedImageAnimation
    {
        /// <summary>
        /// Same pattern as BackgroundColorTo, driving TintColor under its own animation name.
        /// </summary>
        public static async Task TintColorTo(this Xamarin.Forms.Renvetro.TintedImage view, Color color, uint duration = 0)
        {
            if (duration > 0)
            {
                SemaphoreSlim signal = new SemaphoreSlim(0, 1);
                var initialColor = view.TintColor;
                view.Animate("tint_color", new Animation(t => view.TintColor = initialColor.InterpolateTo(color, t)), 16, duration, null, (t, v) => signal.Release());
                await signal.WaitAsync();
            }
            else
                view.TintColor = color;
        }
    }

    public static class LabelColorAnimation
    {
        /// <summary>
        /// Same pattern for a label's TextColor.
        /// </summary>
        public static async Task TextColorTo(this Xamarin.Forms.Label view, Color color, uint duration = 0)
        {
            if (duration > 0)
            {
                SemaphoreSlim signal = new SemaphoreSlim(0, 1);
                var initialColor = view.TextColor;
                view.Animate("text_color", new Animation(t => view.TextColor = initialColor.InterpolateTo(color, t)), 16, duration, null, (t, v) => signal.Release());
                await signal.WaitAsync();
            }
            else
                view.TextColor = color;
        }
    }
}
