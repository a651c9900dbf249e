// Stands in for the COM interop of the FDT 1.x type library (Jigfdt.Fdt100): the three DTM
// interfaces the controls use. The runtime stand-in's DTM objects implement them in managed code.
namespace Jigfdt.Fdt100
{
    /// <summary>
    /// A DTM object as the FDT runtime hands it out (IDTMProxy.FDTDTM).
    /// </summary>
    public interface IDtm
    {
    }

    /// <summary>
    /// Information of a device DTM: XML holding //info:DtmInfo.
    /// </summary>
    public interface IDtmInformation
    {
        string GetInformation();
    }

    /// <summary>
    /// Information of a block type manager: XML holding //btminfo:BtmInfo.
    /// </summary>
    public interface IBtmInformation
    {
        string GetInformation();
    }
}
