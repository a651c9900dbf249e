
namespace Callalor.DDP.DesktopServices.DesktopPerspectiveManager
{
    /// <summary>
    /// Ids of the perspective handling.
    /// </summary>
    public class PerspectivesConstants
    {
        /// <summary>The id of the default perspective.</summary>
        public const string DefaultPerspectiveID = "{0B3356B3-9DC7-4CF7-B6D7-894692D7C8D4}";

        /// <summary>The persistence section of the perspective settings.</summary>
        public const string PersistenceSectionID = "{E8EEC22A-BE49-42F0-9AFF-DCF4EDEB12EE}";

        /// <summary>The parameter holding the perspective active at the last shutdown.</summary>
        public const string LastActivePerspectiveParamID = "LastActivePerspective";
    }
}
