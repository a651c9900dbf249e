namespace Callalor.DDP.DesktopObjects.Visitors
{
    /// <summary>
    /// Walks a tree of desktop objects; DesktopObject.Iterate passes it to every child.
    /// </summary>
    public interface IDesktopObjectVisitor
    {
        void Visit(DesktopObject desktopObject);
    }
}
