using System.Drawing;

namespace Callalor.DDP.XmlHelper
{
    /// <summary>
    /// Interface of the xml helper singleton (<see cref="XmlDocumentElementHelperSingleton.Instance"/>).
    /// </summary>
    public interface IXmlHelper
    {
        /// <summary>
        /// Converts a string "#RRGGBB" or a color name ("Red") into a color; an empty string gives
        /// Color.Empty.
        /// </summary>
        /// <param name="colorString">String holding color information.</param>
        /// <returns>.NET color object.</returns>
        Color StringToColor(string colorString);
    }
}
