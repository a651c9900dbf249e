namespace Callalor.DDP.DesktopObjects.Visitors
{
    /// <summary>
    /// The short shutdown at the end of the process: every created object gets ShortShutdown,
    /// the parent before its children (in reverse order); nothing is unregistered.
    /// </summary>
    public class ShutdownVisitor : IDesktopObjectVisitor
    {
        #region IDesktopObjectVisitor Members

        public void Visit(DesktopObject desktopObject)
        {
            if (desktopObject == null)
                return;

            if (desktopObject.IsCreated)
                desktopObject.ShortShutdown();
            desktopObject.Iterate(this, true);
        }

        #endregion
    }
}
