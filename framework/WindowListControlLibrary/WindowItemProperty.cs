using System.Drawing;
namespace Callalor.DDP.WindowListControlLibrary
{
	/// <summary> 
	/// Holds the information to display one item in the WindowListControl. 
	/// </summary>
    public class WindowItemProperty
    {
        internal delegate void ContentChangedEventHandler(object wrapper);

        /// <summary>
        /// Listeners receive the wrapper, not this object. The wrapper stays null until an
        /// ItemWrapper is built for this item.
        /// </summary>
        internal event WindowItemProperty.ContentChangedEventHandler ContentChangedEvent;

        private object wrapper = null;

        /// <summary>Text Member Variable</summary>
        private string text = "";
        private Font displayFont = null;
        private object tag = null;
        /// <summary>Default font value</summary>
        private const string FontFamilyNameDefault = "Arial";
        private const float FontEmSizeDefault = 8;
        private const FontStyle FontStyleDefault = FontStyle.Regular;
        private const GraphicsUnit GraphicsUnitDefault = GraphicsUnit.Point;
        /// <summary>Constructor</summary>
        internal WindowItemProperty(string text)
        {
            // default values
            this.text = text;
            // Default is 8 pt regular Arial, used when the caller supplies no font.
            this.displayFont = new Font(
               FontFamilyNameDefault, FontEmSizeDefault, FontStyleDefault, GraphicsUnitDefault);
        }

        /// <summary>Constructor with font ref parameter</summary>
        internal WindowItemProperty(string text, Font displayFont)
        {
            this.text = text;
            // Stored by reference, so this item shares the caller's Font instance.
            this.displayFont = displayFont;
        }

        /// <summary> 
        /// The text shown for this item in the WindowListControl.
        /// <para>
        /// For accessibility reasons it is recommended to pad this text with at least one blank on the left and the right.
        /// </para>
        /// <para>
        /// When a font is selected it is also recommended that the font is applied in autoresizing mode to the text before storing it in this property.
        /// See <see cref="Graphics.MeasureString(string, Font)"/> for more information.
        /// </para>
        /// </summary>
        public string Text
        {
            set
            {
                text = value;
                // Fires on every assignment, even when the value is unchanged. Tag changes never
                // fire it.
                if (ContentChangedEvent != null)
                    ContentChangedEvent(this.wrapper);
            }
            get { return this.text; }
        }
        /// <summary> The Font for the Text of this item in the WindowListControl.</summary>
        public Font DisplayFont
        {
            set
            {
                displayFont = value;
                if (ContentChangedEvent != null)
                    ContentChangedEvent(this.wrapper);
            }

            get { return this.displayFont; }
        }
        /// <summary> Used to hold information needed by the client program. A typical use would be to store an ID of the item. </summary>        
        public object Tag
        {
            get { return tag; }
            set { this.tag = value; }
        }
        /// <summary>
        /// Write-only. ItemWrapper sets it so that content-change events can carry the wrapper.
        /// </summary>
        internal object Wrapper
        {
            set { this.wrapper = value; }

        }


    }
}
