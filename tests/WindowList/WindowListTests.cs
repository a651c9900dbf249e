/*
 * Checks the window list control against a running desktop: each test gets the frame through
 * DesktopRunner.Run, opens, closes or activates document windows through the window manager, and
 * reads the list's items and buttons back. The helpers at the end match items to buttons by
 * position, with each item's Tag holding its document window, and read the text a button draws
 * through reflection. Settings come from the window list XML, either the shipped file or one the
 * test writes into the user configuration directory before it creates a fresh control.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.EngineeringDesktop.WindowsImplementation;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.Tests.EngineeringWindows;
using Callalor.DDP.WindowListControlLibrary;
using Xunit;

namespace Callalor.DDP.Tests.WindowList
{
    /// <summary>
    /// The window list in the running desktop (shipped configuration: the tool window WindowList hosts
    /// the control; the documents StartPage and Notes are open, Web is closed).
    /// </summary>
    [Collection("EngineeringWindows")]
    public class WindowListTests
    {
        [Fact]
        public void OpeningAndClosingDocumentsAddsAndRemovesButtonsWithTheActiveOneHighlighted()
        {
            DesktopRunner.Run(delegate(ENGFrameWindow frame)
            {
                WindowListControl list = ListOf(frame);
                ENGWindowManager windowManager = frame.WindowManager;
                ENGDocumentWindow web = DesktopRunner.Find<ENGDocumentWindow>(frame, "Web");
                // The colour of config/DDP.ENGWindowListControlLibrary.xml.
                Assert.Equal(Color.FromArgb(0xFF, 0xE0, 0x8C).ToArgb(), list.ActiveColor.ToArgb());

                // Only open documents have buttons, in the order StartPage, Notes; the closed Web
                // has none.
                Assert.Equal(new[] { "Start Page", "Notes" }, Titles(list));
                AssertHighlighted(list, windowManager.ActiveDocument);

                // Opening Web appends a button and makes Web the active, highlighted document.
                web.Opened = true;
                Assert.Equal(new[] { "Start Page", "Notes", "Web Page" }, Titles(list));
                AssertHighlighted(list, web);

                web.Opened = false;
                Assert.Equal(new[] { "Start Page", "Notes" }, Titles(list));
                // Closing the active document leaves another one active instead of none.
                Assert.NotNull(windowManager.ActiveDocument);
                AssertHighlighted(list, windowManager.ActiveDocument);
            });
        }

        [Fact]
        public void ClickOnAButtonActivatesItsDocument()
        {
            DesktopRunner.Run(delegate(ENGFrameWindow frame)
            {
                // The hidden tool window is shown and messages are pumped before its buttons are
                // used.
                DesktopRunner.Find<ENGToolWindow>(frame, "WindowList").Visible = true;
                DesktopRunner.Pump();
                WindowListControl list = ListOf(frame);
                ENGWindowManager windowManager = frame.WindowManager;
                ENGDocumentWindow startPage = DesktopRunner.Find<ENGDocumentWindow>(frame, "StartPage");
                windowManager.ActiveDocument = DesktopRunner.Find<ENGDocumentWindow>(frame, "Notes");
                AssertHighlighted(list, windowManager.ActiveDocument);

                ((Button)list.Controls[Titles(list).IndexOf("Start Page")]).PerformClick();

                // The click activates the button's document through the window manager, and the
                // highlight follows.
                Assert.Same(startPage, windowManager.ActiveDocument);
                AssertHighlighted(list, startPage);
            });
        }

        [Fact]
        public void SettingsOfTheXmlApplyAndABadValueIsReported()
        {
            DesktopRunner.Run(delegate(ENGFrameWindow frame)
            {
                ENGWindowManager windowManager = frame.WindowManager;
                ENGDocumentWindow startPage = DesktopRunner.Find<ENGDocumentWindow>(frame, "StartPage");
                ENGDocumentWindow notes = DesktopRunner.Find<ENGDocumentWindow>(frame, "Notes");
                // The user's configuration directory comes first: a list made now reads this file.
                string file = Path.Combine(DesktopRunner.UserConfigDirectory, "DDP.ENGWindowListControlLibrary.xml");
                Directory.CreateDirectory(DesktopRunner.UserConfigDirectory);
                File.WriteAllText(file,
                    "<WindowListControlLibrary><MaximumWindowsShown>2</MaximumWindowsShown><ItemsWidthPercentage>12</ItemsWidthPercentage>" +
                    "<ItemsHeightPercentage>50</ItemsHeightPercentage><ActiveColor>Red</ActiveColor><InActiveColor>#00FF00</InActiveColor>" +
                    "<DisplayStyle>EllipseEnd</DisplayStyle><Font Size=\"12\" FontStyleBold=\"true\" /><AbsolutePosition><TopMargin>10</TopMargin>" +
                    "<BottomMargin>10</BottomMargin><LeftMargin>20</LeftMargin><RightMargin>20</RightMargin><ItemDistance>5</ItemDistance>" +
                    "</AbsolutePosition></WindowListControlLibrary>");
                using (Form form = new Form())
                {
                    // Created after the file is written, so it reads the file; its 440 by 60 size
                    // leaves 400 by 40 pixels inside margins of 20 left and right and 10 top and
                    // bottom.
                    WindowListControl list = new WindowListControl();
                    list.Size = new Size(440, 60);
                    form.Controls.Add(list);
                    form.Show();
                    // This list missed the desktop's start: activating documents adds them.
                    windowManager.ActiveDocument = startPage;
                    windowManager.ActiveDocument = notes;
                    Assert.Equal(new[] { "Start Page", "Notes" }, Titles(list));
                    // StartPage is made active again, and then Web is opened, which makes Web the
                    // active document shown in red.
                    windowManager.ActiveDocument = startPage;
                    DesktopRunner.Find<ENGDocumentWindow>(frame, "Web").Opened = true;
                    Assert.Equal(new[] { "Start Page", "Notes", "Web Page" }, Titles(list));

                    // Two items shown, the row ends with the active one; 12 % of 400 pixels wide,
                    // 50 % of 40 pixels high in the middle.
                    Button[] buttons = Buttons(list);
                    // MaximumWindowsShown is 2, so the first of the three buttons is hidden and
                    // the row ends with the active Web.
                    Assert.False(buttons[0].Visible);
                    // Width 12 % of 400 = 48 and height 50 % of 40 = 20; top 10 + (40 - 20) / 2 =
                    // 20; the row starts at the left margin, 20, and the next button starts at 20
                    // + 48 + ItemDistance 5 = 73.
                    Assert.Equal(new Rectangle(20, 20, 48, 20), buttons[1].Bounds);
                    Assert.Equal(new Rectangle(73, 20, 48, 20), buttons[2].Bounds);
                    // InActiveColor #00FF00 equals Lime, and ActiveColor Red marks the active Web;
                    // the font comes from Size 12 with FontStyleBold true.
                    Assert.Equal(Color.Lime.ToArgb(), buttons[1].BackColor.ToArgb());
                    Assert.Equal(Color.Red.ToArgb(), buttons[2].BackColor.ToArgb());
                    Assert.True(buttons[1].Font.Bold);
                    Assert.Equal(12f, buttons[1].Font.SizeInPoints);
                    // EllipseEnd: the title, or the longest start of it with "..." that fits the
                    // button in its own font (whichever font this machine has for it), or "...".
                    string expected = "Web Page";
                    // Starts from the whole title and drops one more character each round while
                    // the current text does not fit: if Web Page is too wide, Web Pag... is tried
                    // next, then Web Pa..., down to W....
                    for (int keep = expected.Length - 1; keep > 0 && !FitsButton(expected, buttons[2]); keep--)
                    {
                        expected = "Web Page".Substring(0, keep) + "...";
                    }
                    // If even one character followed by ... is too wide, only ... is expected.
                    if (!FitsButton(expected, buttons[2]))
                    {
                        expected = "...";
                    }
                    Assert.Equal(expected, ShownText(buttons[2]));
                    form.Close();
                }

                // Values read before the bad one stay; the failure is reported with its cause.
                File.WriteAllText(file, "<WindowListControlLibrary><MaximumWindowsShown>3</MaximumWindowsShown>" +
                    "<ItemsWidthPercentage>wide</ItemsWidthPercentage><ActiveColor>Red</ActiveColor></WindowListControlLibrary>");
                // ExceptionReport keeps its listeners in a private static dictionary keyed by
                // desktop id; the frame's handler for this desktop is swapped for one that
                // collects the reports and is put back in finally.
                IDictionary listeners = (IDictionary)typeof(ExceptionReport).GetField("_listeners", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                string desktopId = MultiDesktopServiceInstancesManager.GetCurrentDesktopId();
                object frameListeners = listeners[desktopId];
                List<Exception> reported = new List<Exception>();
                listeners[desktopId] = new ExceptionReportEventHandler(delegate(ExceptionReportEventArgs a) { reported.Add(a.Exception); });
                try
                {
                    using (WindowListControl list = new WindowListControl())
                    {
                        // MaximumWindowsShown 3 comes before the bad width, so it applies;
                        // ActiveColor comes after it and is not applied.
                        Assert.Equal(3, list.MaxWindowList);
                        Assert.NotEqual(Color.Red.ToArgb(), list.ActiveColor.ToArgb());
                    }
                }
                finally
                {
                    listeners[desktopId] = frameListeners;
                }
                // Exactly one report, with a message naming the window list and, as its cause, the
                // FormatException from parsing wide.
                Exception failure = Assert.Single(reported);
                Assert.Contains("window list", failure.Message);
                Assert.IsType<FormatException>(failure.InnerException);
            });
        }

        [Fact]
        public void TheToolWindowShowsItsButtonsLaidOutForTheWidthItComesUpWith()
        {
            DesktopRunner.Run(delegate(ENGFrameWindow frame)
            {
                WindowListControl list = ListOf(frame);
                // Web is opened while the tool window is still hidden, so the list gets its third
                // button before it is ever shown.
                DesktopRunner.Find<ENGDocumentWindow>(frame, "Web").Opened = true;
                DesktopRunner.Pump();
                // Hidden since the start, the tool window missed the frame's later widths. Mono's
                // window hands a size it had before the layout back late, and those late sizes
                // can stay: the list must come up with its laid-out width and keep it.
                List<int> widths = new List<int>();
                // A width is recorded each time the list becomes visible or resizes while visible;
                // every recorded width must equal the final one.
                list.VisibleChanged += delegate { if (list.Visible) widths.Add(list.Width); };
                list.SizeChanged += delegate { if (list.Visible) widths.Add(list.Width); };
                DesktopRunner.Find<ENGToolWindow>(frame, "WindowList").Visible = true;
                DesktopRunner.Pump();
                Assert.NotEmpty(widths);
                Assert.All(widths, delegate(int width) { Assert.Equal(list.Width, width); });
                Assert.Equal(new[] { "Start Page", "Notes", "Web Page" }, Titles(list));
                // The text each button draws, shortened or not, has to fit that button.
                foreach (Button button in Buttons(list))
                {
                    Assert.True(FitsButton(ShownText(button), button), ShownText(button) + " does not fit " + button.Width);
                }
            });
        }

        /// <summary>Whether the text fits the button as the list measures it (8 pixels of padding).</summary>
        private static bool FitsButton(string text, Button button)
        {
            // Measured on a single line with & drawn as it is; a 48 pixel button leaves 40 pixels
            // for the text.
            return TextRenderer.MeasureText(text, button.Font, Size.Empty, TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine).Width <= button.Width - 8;
        }

        /// <summary>The text a button draws.</summary>
        private static string ShownText(Button button)
        {
            // Read from the private field text of WindowListCtrlButton, which holds the title as
            // drawn after any shortening; each list button is expected to be of that type.
            return (string)typeof(WindowListCtrlButton).GetField("text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(button);
        }

        private static WindowListControl ListOf(ENGFrameWindow frame)
        {
            // The control hosted by the frame's WindowList tool window.
            return (WindowListControl)DesktopRunner.Find<ENGToolWindow>(frame, "WindowList").GetHostedControl();
        }

        private static List<string> Titles(WindowListControl list)
        {
            List<string> titles = new List<string>();
            // Items are read by index up to Count, and the Text of each is the document title.
            for (int n = 0; n < list.Count; n++)
            {
                titles.Add(list[n].Text);
            }
            return titles;
        }

        /// <summary>The buttons, in the order of the items.</summary>
        private static Button[] Buttons(WindowListControl list)
        {
            // Buttons map to items by position, so the control must hold exactly one child per
            // item; CopyTo keeps the order of Controls.
            Assert.Equal(list.Count, list.Controls.Count);
            Button[] buttons = new Button[list.Controls.Count];
            list.Controls.CopyTo(buttons, 0);
            return buttons;
        }

        private static void AssertHighlighted(WindowListControl list, DocumentWindow active)
        {
            Button[] buttons = Buttons(list);
            for (int n = 0; n < list.Count; n++)
            {
                // Tag holds the item's document window; only the button whose Tag is the active
                // document has ActiveColor.
                Color expected = list[n].Tag == active ? list.ActiveColor : list.InactiveColor;
                Assert.Equal(expected.ToArgb(), buttons[n].BackColor.ToArgb());
            }
            // ActiveItem is an index into the items, and the Tag of that item must be the active
            // document.
            Assert.Same(active, list[list.ActiveItem].Tag);
        }
    }
}
