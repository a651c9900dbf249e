using System;

namespace Callalor.DDP.DesktopServices.AboutBoxManager
{
    /// <summary>
    /// Assembly attribute giving line 4 of the four about box lines of a component.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public class AboutInfo4 : Attribute
    {
        private readonly string _attributeValue;

        /// <summary>
        /// Initializes a new instance of the AboutInfo4 class.
        /// </summary>
        /// <param name="attributeValue">The text of the line.</param>
        public AboutInfo4(string attributeValue)
        {
            _attributeValue = attributeValue ?? string.Empty;
        }

        /// <summary>
        /// Gets the text of the line.
        /// </summary>
        public string AttributeValue
        {
            get { return _attributeValue; }
        }
    }
}
