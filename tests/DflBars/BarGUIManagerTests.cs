/*
 * Tests that BarGUIManager turns action groups into DotNetBar bars whose WinForms tool strips
 * follow their actions. Each test builds an ActionGroup tree with Create and opens a Frame holding
 * a form, a top dock site and a manager. It then calls CreateBar, finds the bar by the group's
 * name, and inspects the bar's ToolStrip items by action name. Changes made to actions after
 * CreateBar, such as Enabled, Visible, text or toggle state, are expected to reach the matching
 * items, and item clicks to reach the actions.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;

using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Factory;
using Callalor.DDP.DotNetBarImplementation.GUI;
using DevComponents.DotNetBar;
using Xunit;

namespace Callalor.DDP.Tests.DflBars
{
    public class BarGUIManagerTests
    {
        /// <summary>
        /// The cast requires the factory to return type T. The name set here becomes the key of the
        /// bar or tool strip item built from the object.
        /// </summary>
        private static T Create<T>(string name) where T : DesktopObject
        {
            T desktopObject = (T)DesktopObjectFactory.CreateInstance(typeof(T));
            desktopObject.Name = name;
            return desktopObject;
        }

        private sealed class Frame : IDisposable
        {
            public readonly Form Form = new Form();
            public readonly BarGUIManager Manager;

            public Frame()
            {
                Manager = new BarGUIManager(new Container(), "Callalor.DDP.DesktopFoundationLayer.DesktopFoundationLayerResources",
                    typeof(BarGUIManager).Assembly.GetName(), true);
                DockSite top = new DockSite();
                top.Dock = DockStyle.Top;
                Form.Controls.Add(top);
                // The dock site is placed on the form before it is handed over, and the site and
                // parent form are both set before any test calls CreateBar.
                Manager.TopDockSite = top;
                Manager.ParentForm = Form;
                Form.Show();
            }

            public void Dispose()
            {
                Manager.Dispose();
                Form.Dispose();
            }
        }

        private static Bar FindBar(Frame frame, string name)
        {
            // Single throws when no bar or more than one bar has the name, so each lookup also
            // checks that one bar was built per group.
            return frame.Manager.Bars.Cast<Bar>().Single(bar => bar.Name == name);
        }

        /// <summary>The tool strip that draws the bar.</summary>
        private static ToolStrip StripOf(Bar bar)
        {
            // Each bar must contain exactly one ToolStrip, or Single fails.
            return bar.Controls.OfType<ToolStrip>().Single();
        }

        [Fact]
        public void MenuIsBuiltFromTheActionsAndAClickRunsTheCommandAction()
        {
            CommandActionImpl exit = Create<CommandActionImpl>("Exit");
            exit.Text.Text = "E&xit";
            int clicks = 0;
            exit.Click += delegate { clicks++; };
            ActionGroup file = Create<ActionGroup>("File");
            file.Text.Text = "&File";
            file.Add(exit);
            ActionGroup mainMenu = Create<ActionGroup>("MainMenu");
            mainMenu.Style = ActionGroupStyle.MainMenu;
            mainMenu.Add(file);

            using (Frame frame = new Frame())
            {
                frame.Manager.CreateBar(mainMenu);

                Bar bar = FindBar(frame, "MainMenu");
                // A group with the MainMenu style becomes a menu bar.
                Assert.True(bar.MenuBar);
                // Items are keyed by the action's Name, not by its displayed text.
                ToolStripMenuItem fileItem = (ToolStripMenuItem)StripOf(bar).Items["File"];
                Assert.Equal("&File", fileItem.Text);
                ToolStripMenuItem exitItem = (ToolStripMenuItem)fileItem.DropDownItems["Exit"];
                Assert.Equal("E&xit", exitItem.Text);

                // Clicking the menu item runs the Click handlers of the CommandActionImpl once.
                exitItem.PerformClick();
                Assert.Equal(1, clicks);

                // Disabling the action after the bar exists updates the item that is already
                // there.
                exit.Enabled = false;
                Assert.False(exitItem.Enabled);
            }
        }

        [Fact]
        public void ToolbarEntriesFollowTheirActions()
        {
            ToggleStateAction fullScreen = Create<ToggleStateAction>("FullScreen");
            fullScreen.Text.Text = "Full screen";
            ActionGroup group = Create<ActionGroup>("Window");
            group.Add(fullScreen);
            // The toolbar holds a reference rather than the action itself. The button is still
            // keyed by the target's name, FullScreen, and BeginGroup on the reference puts a
            // separator right before it.
            ActionReference reference = Create<ActionReference>("FullScreenButton");
            reference.SetByObject(fullScreen);
            reference.BeginGroup = true;
            CommandActionImpl save = Create<CommandActionImpl>("Save");
            ActionGroup toolbar = Create<ActionGroup>("Standard");
            toolbar.Style = ActionGroupStyle.Toolbar;
            toolbar.Add(save);
            toolbar.Add(reference);

            using (Frame frame = new Frame())
            {
                frame.Manager.CreateBar(toolbar);
                ToolStrip strip = StripOf(FindBar(frame, "Standard"));
                ToolStripButton button = (ToolStripButton)strip.Items["FullScreen"];
                // The item just before the button must be that separator, which here sits between
                // Save and the button.
                Assert.IsType<ToolStripSeparator>(strip.Items[strip.Items.IndexOf(button) - 1]);

                // A click toggles the action's state to true and checks the button, and setting
                // the state back in code unchecks it.
                button.PerformClick();
                Assert.True(fullScreen.CurrentState);
                Assert.True(button.Checked);
                fullScreen.SetCurrentState(false);
                Assert.False(button.Checked);

                fullScreen.Text.Text = "Whole screen";
                Assert.Equal("Whole screen", button.Text);
                save.Visible = false;
                // A hidden action leaves its item in the strip but not Available.
                Assert.False(strip.Items["Save"].Available);

                frame.Manager.HideAllToolbars();
                Assert.False(FindBar(frame, "Standard").Visible);
                frame.Manager.ShowAllToolbars();
                Assert.True(FindBar(frame, "Standard").Visible);
            }
        }

        [Fact]
        public void DynamicListIsFilledWhenItsMenuOpensAndPassesTheClickedIndex()
        {
            CommandActionImpl cascade = Create<CommandActionImpl>("Cascade");
            DynamicSubListActionImpl documents = Create<DynamicSubListActionImpl>("Documents");
            documents.BeginGroup = true;
            string[] open = { "&1 Start page", "&2 Device list" };
            // Runs on every expansion and adds the current titles in open, so a reopening shows
            // the titles open holds at that moment.
            documents.BeforeExpand += delegate { foreach (string title in open) documents.SubItemsList.Add(title); };
            int clicked = -1;
            // The handler receives the zero-based index of the clicked entry, so Documents[1]
            // gives 1 for the second title.
            documents.SubItemClicked += (sender, index) => clicked = index;
            ActionGroup window = Create<ActionGroup>("Window");
            window.Add(cascade);
            window.Add(documents);
            ActionGroup mainMenu = Create<ActionGroup>("MainMenu");
            mainMenu.Style = ActionGroupStyle.MainMenu;
            mainMenu.Add(window);

            using (Frame frame = new Frame())
            {
                frame.Manager.CreateBar(mainMenu);
                ToolStripMenuItem windowItem = (ToolStripMenuItem)StripOf(FindBar(frame, "MainMenu")).Items["Window"];

                // Opening the drop-down raises BeforeExpand, which fills the list.
                windowItem.ShowDropDown();
                string[] shown = windowItem.DropDownItems.Cast<ToolStripItem>()
                    .Where(item => item.Available && !(item is ToolStripSeparator)).Select(item => item.Text).ToArray();
                Assert.Equal(new[] { "Cascade", "&1 Start page", "&2 Device list" }, shown);

                // Generated items are keyed by the list action's name with the index in brackets.
                windowItem.DropDownItems["Documents[1]"].PerformClick();
                Assert.Equal(1, clicked);

                // The list is filled anew on each opening.
                open = new[] { "&1 Start page" };
                windowItem.HideDropDown();
                windowItem.ShowDropDown();
                // After refilling with one title, no item with index 1 exists any more.
                Assert.Null(windowItem.DropDownItems["Documents[1]"]);
                windowItem.HideDropDown();
            }
        }
    }
}
