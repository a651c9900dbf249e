namespace Callalor.DDP.DesktopObjects.UnitTest
{
    /// <summary>
    /// Questions a unit test may ask a desktop object.
    /// </summary>
    public interface IUnitTestDesktopObject
    {
        /// <summary>True when the object writes anything to XML.</summary>
        bool IsSerializable();

        /// <summary>True when a child with this name is in the object's child list.</summary>
        bool IsInChildList(string name);
    }
}
