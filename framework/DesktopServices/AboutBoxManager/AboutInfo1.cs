using System;

namespace Callalor.DDP.DesktopServices.AboutBoxManager
{
    /// <summary>
    /// Assembly attribute giving line 1 of the four about box lines of a component.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public class AboutInfo1 : Attribute
    {
        private readonly string _attributeValue;

        /// <summary>
        /// Initializes a new instance of the AboutInfo1 class.
        /// </summary>
        /// <param name="attributeValue">The text of the line.</param>
        public AboutInfo1(string attributeValue)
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
