namespace Callalor.DDP.FoundationObjects
{
    /// <summary>
    /// Holds objects that would be static but must exist once per desktop (several desktops run
    /// in one process). They are released when their desktop closes.
    /// </summary>
    public static class StaticObjectsPool
    {
        /// <summary>
        /// Releases the objects of a closed desktop.
        /// </summary>
        /// <param name="desktopId">The id of the desktop.</param>
        public static void ReleaseStaticObjectsForDesktop(string desktopId)
        {
            // No class of this program keeps an object here, so a closed desktop leaves none.
        }
    }
}
