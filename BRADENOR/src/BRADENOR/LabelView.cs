/*
 * Defines a Label subclass that records a line count, NumLines, set through its constructor.
 */
using Xamarin.Forms;

namespace BRADENOR
{
    public class LabelView : Label
    {
        public int NumLines { get; set; }

        public LabelView()
        {
        }

        public LabelView(int linesCount)
        {
            NumLines = linesCount;
        }
    }
}
