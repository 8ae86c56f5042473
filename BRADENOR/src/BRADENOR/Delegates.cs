/*
 * Callback signatures for file deletion, item selection, tab selection and touch down/up events.
 */
namespace BRADENOR
{
    public delegate void OnDeleteFile(FileModel model);

    public delegate void OnSelected(object model);

    public delegate void OnTabSelected(TabView tab);

    public delegate void OnTouchDown();

    public delegate void OnTouchUp();
}
