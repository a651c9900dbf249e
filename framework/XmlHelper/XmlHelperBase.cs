using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Collections;
using System.ComponentModel;
using System.IO;

namespace Callalor.DDP.XmlHelper
{
    /// <summary>
    /// Base class for reading / writing xml.
    /// </summary>
    public class XmlHelperBase
    {
        /// <summary>
        /// Cache shared by all instances, mapping a Keys value to its display-language text. It is
        /// created on first use in ConvertLanguageKey and entries are never removed.
        /// </summary>
        private static Hashtable keyTable;

        /// <summary>
        /// Creates a new bitmap out of an image string.
        /// </summary>
        /// <param name="imageString">Encoded image as Base64 string.</param>
        /// <returns>Converted image.</returns>
        public Image DeserializeImage(string imageString)
        {
            Image image;
            try
            {
                // Every failure, from a null or malformed Base64 string to bytes that are not an
                // image, is rethrown as one Exception with the cause kept as the inner exception.
                byte[] data = Convert.FromBase64String(imageString);
                // GDI+ reads a bitmap from its stream for the bitmap's whole life, so the stream
                // stays open.
                image = new Bitmap(new MemoryStream(data));
            }
            catch (Exception ex)
            {
                throw new Exception("The given string cannot be deserialized to an image object", ex);
            }

            return image;
        }

        /// <summary>
        /// Transforms a byte[] into a new Image.
        /// </summary>
        /// <param name="imageBytes">Byte[] to be transformed.</param>
        /// <returns>An image from the byte[] object.</returns>
        public Image DeserializeImageFromByteArray(byte[] imageBytes)
        {
            // Unlike DeserializeImage, failures here are not wrapped, so a null array or non-image
            // bytes surface as the library's own exceptions.
            // The stream stays open: GDI+ reads a bitmap from it for the bitmap's whole life.
            return new Bitmap(new MemoryStream(imageBytes));
        }

        /// <summary>
        /// Transforms an Image into a byte[].
        /// </summary>
        /// <param name="image">Image to be transformed.</param>
        /// <returns>A byte[] of the image.</returns>
        public byte[] SerializeImageToByteArray(Image image)
        {
            byte[] imageBytes;

            // A null image gives null here but an empty string in SerializeImage, so callers of
            // the two methods test for different results.
            if (image == null)
            {
                return null;
            }

            using (MemoryStream ms = new MemoryStream())
            {
                // Always stored as PNG, whatever format the image was loaded from.
                image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                imageBytes = ms.ToArray();
            }

            return imageBytes;
        }

        /// <summary>
        /// Transforms an Image to a Base64 string.
        /// </summary>
        /// <param name="image">Image which should be transformed.</param>
        /// <returns>Base64 string.</returns>
        public string SerializeImage(Image image)
        {
            string imageString;

            // An empty result makes WriteAttribute skip the attribute, so a null image is not
            // written at all.
            if (image == null)
            {
                return string.Empty;
            }

            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                imageString = Convert.ToBase64String(ms.ToArray());
            }

            return imageString;
        }

        /// <summary>
        /// Creates an icon out of an icon string.
        /// </summary>
        /// <param name="iconString">Encoded icon as Base64 string.</param>
        /// <returns>Converted icon.</returns>
        public Icon DeserializeIcon(string iconString)
        {
            Icon icon;
            try
            {
                // Same wrapping rule as DeserializeImage: any failure becomes one Exception
                // carrying the cause.
                byte[] data = Convert.FromBase64String(iconString);
                using (MemoryStream ms = new MemoryStream(data))
                {
                    icon = new Icon(ms);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("The given string cannot be deserialized to an icon object.", ex);
            }

            return icon;
        }

        /// <summary>
        /// Transforms a byte[] to an Icon.
        /// </summary>
        /// <param name="iconBytes">The byte[] to be transformed.</param>
        /// <returns>An icon out of the given byte[].</returns>
        public Icon DeserializeIconFromByteArray(byte[] iconBytes)
        {
            Icon icon;
            using (MemoryStream ms = new MemoryStream(iconBytes))
            {
                icon = new Icon(ms);
            }

            return icon;
        }

        /// <summary>
        /// Transforms an icon to a Base64 encoded String.
        /// </summary>
        /// <param name="icon">Icon which should be transformed.</param>
        /// <returns>Base64 encoded String.</returns>
        public string SerializeIcon(Icon icon)
        {
            string iconString;

            // A null icon gives an empty string here but null in SerializeIconToByteArray.
            if (icon == null)
            {
                return string.Empty;
            }

            using (MemoryStream ms = new MemoryStream())
            {
                icon.Save(ms);
                iconString = Convert.ToBase64String(ms.ToArray());
            }

            return iconString;
        }

        /// <summary>
        /// Transforms an icon to a byte[].
        /// </summary>
        /// <param name="icon">Icon to be transformed.</param>
        /// <returns>Byte representation of the given icon.</returns>
        public byte[] SerializeIconToByteArray(Icon icon)
        {
            byte[] iconBytes;

            if (icon == null)
            {
                return null;
            }

            using (MemoryStream ms = new MemoryStream())
            {
                icon.Save(ms);
                iconBytes = ms.ToArray();
            }

            return iconBytes;
        }

        /// <summary>
        /// Converts a string to an icon object. String could be filename or Base64 String.
        /// </summary>
        /// <param name="iconString">Either a filename or a Base64 string.</param>
        /// <returns>Icon which is based on the given parameter.</returns>
        public Icon StringToIcon(string iconString)
        {
            // A value naming an existing file is loaded from disk. Anything else is taken as
            // Base64, so a mistyped path fails as a Base64 error rather than a file error.
            return File.Exists(iconString) ?
                    new Icon(iconString) : DeserializeIcon(iconString);
        }

        /// <summary>
        /// Converts a string to an image. String could be filename or Base64 string.
        /// </summary>
        /// <param name="imageString">Either a filename or a Base64 string.</param>
        /// <returns>Image which is based on the given parameter.</returns>
        public Image StringToImage(string imageString)
        {
            // Same rule as StringToIcon: an existing file path wins, otherwise the text is decoded
            // as Base64.
            return File.Exists(imageString) ?
                   Image.FromFile(imageString) : DeserializeImage(imageString);
        }

        /// <summary>
        /// Given a string in hex format, the corresponding Color is calculated and returned.
        /// Valid hex strings are a concatenation of #[R][G][B] where R, G and B are two-digit integers in hex representation.
        /// </summary>
        /// <param name="hexColor">The hex string to be converted.</param>
        /// <returns>The corresponding color.</returns>
        private static Color GetHexColor(string hexColor)
        {
            // Only the exact shape "#RRGGBB" is accepted. For example, "#FF8000" gives red 255,
            // green 128, blue 0 with full alpha. Any other length or prefix returns Color.Empty so
            // StringToColor can try a color name instead.
            if (hexColor.Length != 7)
            {
                return Color.Empty;
            }
            if (!hexColor.StartsWith("#"))
            {
                return Color.Empty;
            }
            try
            {
                int red = Convert.ToInt32(hexColor.Substring(1, 2), 16);
                int green = Convert.ToInt32(hexColor.Substring(3, 2), 16);
                int blue = Convert.ToInt32(hexColor.Substring(5, 2), 16);
                // Color.FromArgb here never equals Color.Empty, even for "#000000", so black is
                // kept and not replaced by a name lookup.
                return Color.FromArgb(red, green, blue);

            }
            catch (ArgumentException)
            {
                return Color.Empty;
            }
            catch (FormatException)
            {
                return Color.Empty;
            }
        }

        /// <summary>
        /// Method converts a string in the following formats
        /// #RRGGBB
        /// ColorName (Red, Blue) 
        /// into a .NET color object.
        /// </summary>
        /// <param name="colorString">String holding color information.</param>
        /// <returns>.NET color object.</returns>
        public Color StringToColor(string colorString)
        {
            if(string.IsNullOrEmpty(colorString))
            {
                return Color.Empty;
            }
            Color colorResult = GetHexColor(colorString);
            // If the text is not "#RRGGBB", it is treated as a color name such as "Red".
            return colorResult != Color.Empty ? colorResult : 
                Color.FromName(colorString);
        }

        /// <summary>
        /// Converts a given string to a BorderStyle.
        /// </summary>
        /// <param name="borderStyleString">String to be converted into BorderStyle.</param>
        /// <returns>Converted BorderStyle.</returns>
        public BorderStyle StringToBorderStyle(string borderStyleString)
        {
            // Matching is case-sensitive. Null, "None" and any unrecognised text all give
            // BorderStyle.None.
            switch (borderStyleString)
            {
                case "Fixed3D": return BorderStyle.Fixed3D;
                case "FixedSingle": return BorderStyle.FixedSingle;
                default: return BorderStyle.None;
            }
        }

        /// <summary>
        /// Converts a last part of a keystroke to the displayed language.
        /// </summary>
        /// <param name="key">Key which should be displayed in the actual language.</param>
        /// <param name="keyUSEnglish">US English representation of the key.</param>
        /// <param name="inString">In/Out string which holds the key as string.</param>
        /// <param name="keyConverter">Converter for converting keys from us english to display language.</param>
        private static void ConvertLanguageKey(Keys key, string keyUSEnglish, ref string inString, TypeConverter keyConverter)
        {
            string converted;

            if (null == keyTable)
            {
                keyTable = new Hashtable();
            }

            // Empty results are not cached, so they are converted again on every call.
            converted = keyTable[key] as string;
            if (string.IsNullOrEmpty(converted))
            {
                try
                {
                    converted = keyConverter.ConvertToString(key);
                    // Only the text before the first '+' is kept, so a converter result such as
                    // "Ctrl+..." becomes "Ctrl". A '+' at position 0 keeps the whole text.
                    int index = converted.IndexOf("+");
                    if (index > 0)
                    {
                        converted = converted.Substring(0, index);
                    }

                    // Set under a lock, not Add: two threads converting the same key at once (e.g. two
                    // desktops loading their configurations) made Add throw and the key read as None.
                    lock (keyTable.SyncRoot)
                    {
                        keyTable[key] = converted;
                    }
                }
                catch (NotSupportedException)
                {
                    // ignore.
                }
            }

            // If the conversion threw, converted is still null, and String.Replace then removes
            // the English name from the input.
            if (null != inString)
            {
                inString = inString.Replace(keyUSEnglish, converted);
            }
        }

        /// <summary>
        /// Reads a keystroke and returns a Keys enum value.
        /// Example: Keystroke="Ctrl,Shift,F5".
        /// This example final value will display Ctrl+Shift+F5.
        /// </summary>
        /// <param name="keyStrokeString">Keys value as string.</param>
        /// <returns>Keys value.</returns>
        public Keys StringToKeyStroke(string keyStrokeString)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(Keys));

            try
            {
                KeysConverter keyConverter = new KeysConverter();

                // Each English key name in the input is first replaced with the name KeysConverter
                // produces, and the result is then parsed by the Keys converter.
                ConvertLanguageKey(Keys.Control, "Ctrl", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.Shift, "Shift", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.Alt, "Alt", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F1, "F1", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F2, "F2", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F3, "F3", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F4, "F4", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F5, "F5", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F6, "F6", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F7, "F7", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F8, "F8", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F9, "F9", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F10, "F10", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F11, "F11", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F12, "F12", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F13, "F13", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F14, "F14", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F15, "F15", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F16, "F16", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F17, "F17", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F18, "F18", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F19, "F19", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F20, "F20", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F21, "F21", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F22, "F22", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F23, "F23", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.F24, "F24", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.Back, "Backspace", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.Clear, "Clear", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.Delete, "Delete", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.Down, "Down", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.End, "End", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.Escape, "Escape", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.Insert, "Insert", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.Left, "Left", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.Next, "Next", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.Pause, "Pause", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.Prior, "Prior", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.Return, "Return", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.Right, "Right", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.Tab, "Tab", ref keyStrokeString, keyConverter);
                ConvertLanguageKey(Keys.Up, "Up", ref keyStrokeString, keyConverter);

                // Any failure while parsing, including a null or unparseable string, gives
                // Keys.None instead of an exception.
                return (Keys)converter.ConvertFromString(null,
                  new CultureInfo("en-US"), keyStrokeString);
            }
            catch
            {
                return Keys.None;
            }
        }

        /// <summary>
        /// Converts the valueasString to a bool, int, string.
        /// The string could be "true", "false", any integer value or any other string.
        /// </summary>
        /// <param name="valueasString">The value as a string to convert it.</param>
        /// <returns>The value as object.</returns>
        public object StringToBoolIntString(string valueasString)
        {
            object value;

            // The comparison is exact and case-sensitive, so "True" is neither a bool nor an int
            // and comes back as the string itself.
            if (valueasString == "true")
            {
                value = true;
            }
            else if(valueasString == "false")
            {
                value = false;
            }
            else
            {
                try
                {
                    // Examples: "42" gives the int 42, while "1.5" (FormatException) and
                    // "3000000000" (OverflowException) come back unchanged as strings.
                    // Convert.ToInt32 turns null into 0.
                    value = Convert.ToInt32(valueasString);
                }
                catch (FormatException)
                {
                    value = valueasString;
                }
                catch (OverflowException)
                {
                    value = valueasString;
                }
            }

            return value;
        }

    }
}
