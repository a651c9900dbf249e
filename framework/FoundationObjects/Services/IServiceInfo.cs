namespace Callalor.DDP.FoundationObjects.Services
{
    /// <summary>
    /// Marks a class that describes a desktop service: it holds the GUID (static GUID field)
    /// under which the service is registered in the <see cref="ServiceManager"/>.
    /// </summary>
    public interface IServiceInfo
    {
    }
}
