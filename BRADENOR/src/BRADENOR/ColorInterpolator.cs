/*
 * Blends two colors linearly per RGB channel for the color animations. t=0 gives a and t=1 gives
 * b, while alpha is set separately and is 1.0 unless given.
 */
using Xamarin.Forms;

namespace BRADENOR
{
    public static class ColorInterpolator
    {        
        public static Color InterpolateTo(this Color a, Color b, double t, double alpha = 1.0)
        {            
            return Color.FromRgba(   Interpolate(a.R, b.R, t), 
                                    Interpolate(a.G, b.G, t),
                                    Interpolate(a.B, b.B, t), alpha);
        }

        static double Interpolate(double a, double b, double t)
        {
            return a + (b - a) * t;
        }        
    }
}
