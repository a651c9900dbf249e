namespace Callalor.DDP.CoreServices.SystemInfoService
{
    /// <summary>
    /// Sections of the system info report.
    /// </summary>
    public enum SystemInfoSection
    {
        /// <summary>No section given.</summary>
        None,
        /// <summary>Main component, products and components of the about XMLs.</summary>
        Components,
        /// <summary>Files of the configuration and runtime folders.</summary>
        Files
    }
}
