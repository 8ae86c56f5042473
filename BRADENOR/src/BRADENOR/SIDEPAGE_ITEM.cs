namespace BRADENOR
{
    /// <summary>
    /// The places of the side menu items, in the order SideMenuViewModel creates them.
    /// </summary>
    public enum SIDEPAGE_ITEM
    {
        PRODUCTS = 0,
        FEED = 1,
        EXHIBITIONS = 2
    }
}
