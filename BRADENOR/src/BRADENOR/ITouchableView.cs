namespace BRADENOR
{
    /// <summary>
    /// Defines the touchable view interface.
    /// </summary>
    public interface ITouchableView
    {
        /// <summary>
        /// Lets platform renderers raise the shared view's touch events.
        /// </summary>
        void FireOnTouchUp();
        void FireOnTouchDown();
        void FireOnClick();
    }
}
