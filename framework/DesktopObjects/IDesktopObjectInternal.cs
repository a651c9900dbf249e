namespace Callalor.DDP.DesktopObjects
{
    /// <summary>
    /// Access for the collections and pools of this assembly to the owner of a desktop object
    /// without touching the child lists.
    /// </summary>
    internal interface IDesktopObjectInternal
    {
        DesktopObject Parent { get; set; }

        bool NameProvided { get; }
    }
}
