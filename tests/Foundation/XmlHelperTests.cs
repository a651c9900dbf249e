/*
 * Checks the XML helper's text conversions: colour strings given as hex or as names, key strokes
 * turned into Keys flags, and images and icons through Base64 text and back. One helper instance
 * is shared by the tests, while the first theory reads through the singleton instance.
 */
using System.Drawing;
using System.Windows.Forms;

using Callalor.DDP.XmlHelper;
using Xunit;

namespace Callalor.DDP.Tests.Foundation
{
    public class XmlHelperTests
    {
        private readonly XmlHelperBase _helper = new XmlHelperBase();

        /// <summary>
        /// #FF8000 splits into the pairs FF, 80 and 00, that is 255, 128 and 0; a name such as Blue
        /// gives 0, 0, 255.
        /// </summary>
        [Theory]
        [InlineData("#FF8000", 255, 128, 0)]
        [InlineData("Blue", 0, 0, 255)]
        public void StringToColorReadsHexAndNames(string text, int red, int green, int blue)
        {
            Color color = XmlDocumentElementHelperSingleton.Instance.StringToColor(text);
            // Comparing ToArgb values ignores whether a Color carries a name or was built from
            // numbers.
            Assert.Equal(Color.FromArgb(red, green, blue).ToArgb(), color.ToArgb());
        }

        [Fact]
        public void StringToColorGivesEmptyForNoTextAndANameForHashTextWithoutHexDigits()
        {
            // Empty text gives Color.Empty; text that starts with # but holds no hex digits is not
            // rejected but taken as a colour name.
            Assert.Equal(Color.Empty, _helper.StringToColor(""));
            Assert.Equal(Color.FromName("#GG0000"), _helper.StringToColor("#GG0000"));
        }

        /// <summary>
        /// Names joined by + combine into one flags value; text that names no key gives Keys.None
        /// instead of an exception.
        /// </summary>
        [Theory]
        [InlineData("Ctrl+Shift+F5", Keys.Control | Keys.Shift | Keys.F5)]
        [InlineData("no such key", Keys.None)]
        public void StringToKeyStrokeParsesKeyNames(string text, Keys expected)
        {
            Assert.Equal(expected, _helper.StringToKeyStroke(text));
        }

        [Fact]
        public void ImageSurvivesBase64RoundTrip()
        {
            using (Bitmap bitmap = new Bitmap(5, 3))
            {
                // One red pixel at the far corner of a 5 by 3 bitmap shows that the pixel data
                // survives the round trip, not only the size.
                bitmap.SetPixel(4, 2, Color.Red);
                string text = _helper.SerializeImage(bitmap);
                using (Bitmap copy = (Bitmap)_helper.DeserializeImage(text))
                {
                    Assert.Equal(bitmap.Size, copy.Size);
                    Assert.Equal(Color.Red.ToArgb(), copy.GetPixel(4, 2).ToArgb());
                }
            }
        }

        [Fact]
        public void IconSurvivesBase64RoundTrip()
        {
            using (Icon icon = SystemIcons.Application)
            {
                string text = _helper.SerializeIcon(icon);
                using (Icon copy = _helper.DeserializeIcon(text))
                {
                    Assert.Equal(icon.Size, copy.Size);
                }
            }
        }

        [Fact]
        public void DeserializeImageWrapsBadText()
        {
            // Text that is not Base64 comes out as a plain Exception whose InnerException carries
            // the decoding failure.
            System.Exception thrown = Assert.Throws<System.Exception>(() => _helper.DeserializeImage("not base64!"));
            Assert.NotNull(thrown.InnerException);
        }
    }
}
