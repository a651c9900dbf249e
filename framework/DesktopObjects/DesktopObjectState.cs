namespace Callalor.DDP.DesktopObjects
{
    /// <summary>
    /// The life-cycle state of a desktop object. A new object is Constructed, becomes Owned when it
    /// gets a parent, runs through Creating to Created when its pool is created, and through
    /// Destroying to Destroyed when it is destroyed.
    /// </summary>
    public enum DesktopObjectState
    {
        Constructed,
        Owned,
        Creating,
        Created,
        Destroying,
        Destroyed
    }
}
