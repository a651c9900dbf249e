namespace Callalor.DDP.DesktopObjects.Actions
{
    /// <summary>
    /// A sub-item of a DynamicSubListAction was clicked; index is its position in SubItemsList.
    /// </summary>
    public delegate void SubItemClicked(object sender, int index);
}
