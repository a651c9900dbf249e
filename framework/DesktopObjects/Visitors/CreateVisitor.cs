using Callalor.DDP.DesktopObjects.DesktopObjectPools;

namespace Callalor.DDP.DesktopObjects.Visitors
{
    /// <summary>
    /// Creates a desktop object and all its children: Creating event, PreCreate, the children,
    /// state Created, PostCreate (registers the GUID), Created event. Objects already created are
    /// left as they are.
    /// </summary>
    public class CreateVisitor : IDesktopObjectVisitor
    {
        #region Members

        private readonly DesktopObjectPool _failureHandler;

        #endregion

        #region Constructor

        public CreateVisitor(DesktopObjectPool failureHandler)
        {
            _failureHandler = failureHandler;
        }

        #endregion

        #region IDesktopObjectVisitor Members

        public void Visit(DesktopObject desktopObject)
        {
            if (desktopObject == null || desktopObject.IsCreated)
                return;

            DesktopObjectState previousState = desktopObject.State;

            // Objects that do not know their pool yet get the one that is being created.
            if (desktopObject.FailureHandler == null && _failureHandler != null)
                desktopObject.FailureHandler = _failureHandler;

            desktopObject.CheckForName();
            desktopObject.OnCreating();
            desktopObject.PreCreate();
            desktopObject.State = DesktopObjectState.Creating;
            try
            {
                desktopObject.Iterate(this, false);
                desktopObject.State = DesktopObjectState.Created;
                desktopObject.PostCreate();
            }
            catch
            {
                // A failed object counts as not created, so a later DestroyVisitor does not
                // unregister a GUID that belongs to another object.
                desktopObject.State = (previousState == DesktopObjectState.Owned && desktopObject.Parent != null)
                    ? DesktopObjectState.Owned : DesktopObjectState.Constructed;
                throw;
            }
            desktopObject.OnCreated();
        }

        #endregion
    }
}
