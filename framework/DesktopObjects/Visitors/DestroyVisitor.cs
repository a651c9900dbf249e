namespace Callalor.DDP.DesktopObjects.Visitors
{
    /// <summary>
    /// Destroys a created desktop object and its children: Destroying event, PreDestroy
    /// (unregisters the GUID), the children in reverse order, PostDestroy, Destroyed event.
    /// The children of an object that is not created are still visited.
    /// </summary>
    public class DestroyVisitor : IDesktopObjectVisitor
    {
        #region IDesktopObjectVisitor Members

        public void Visit(DesktopObject desktopObject)
        {
            if (desktopObject == null)
                return;

            if (!desktopObject.IsCreated)
            {
                desktopObject.Iterate(this, true);
                return;
            }

            desktopObject.OnDestroying();
            desktopObject.State = DesktopObjectState.Destroying;
            desktopObject.PreDestroy();
            desktopObject.Iterate(this, true);
            desktopObject.PostDestroy();
            desktopObject.State = DesktopObjectState.Destroyed;
            desktopObject.OnDestroyed();
        }

        #endregion
    }
}
