using System;

namespace Callalor.DDP.DesktopServices.AboutBoxManager
{
    /// <summary>
    /// Assembly attribute naming the manifest resource (an icon or image file embedded in the same
    /// assembly) that the about box shows beside the selected component.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public class AboutIcon : Attribute
    {
        private readonly string _attributeValue;

        /// <summary>
        /// Initializes a new instance of the AboutIcon class.
        /// </summary>
        /// <param name="resourceName">The manifest resource name of the icon.</param>
        public AboutIcon(string resourceName)
        {
            _attributeValue = resourceName ?? string.Empty;
        }

        /// <summary>
        /// Gets the manifest resource name of the icon.
        /// </summary>
        public string AttributeValue
        {
            get { return _attributeValue; }
        }
    }
}
