using System;
using System.Runtime.InteropServices;
using Callalor.DDP.FoundationObjects.Services;


namespace Callalor.DDP.OptionDialogService 
{

    /// <summary>
    /// Summary description for OptionDialogManagerService.
    /// </summary>
    [Guid("7c0a89de-eebe-4d7e-9ac1-1546cf334fc1")]
    [ClassInterface(ClassInterfaceType.None)]
    public class OptionDialogManagerService : IServiceInfo
    {
        // the GUID that is used to identify the service in the ServiceRegistry
        public static readonly string GUID                      = "{42fba3f8-5531-4e8a-a2bf-c68d1622c5f7}";
        // the GUID that inserts a Menu entry for starting the option dialog service
        public static readonly string MenuEntrySlotGUID         = "{A76B6A1F-2451-4b57-BA37-F9C84BD04D9B}";
        /// <summary>
        /// These are static readonly rather than const, so callers read them at run time. The
        /// braces are part of each string, and none of these values is the Guid attribute of the
        /// class.
        /// </summary>
        public static readonly string ActionGUID                = "{0F9663DE-C841-46b0-9AEB-6266F810C03F}";
    }
}
