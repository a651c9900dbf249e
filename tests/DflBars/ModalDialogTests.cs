/*
 * Tests the modal dialog of the desktop foundation layer. The checks cover which standard buttons
 * it shows for a ModalDialogButtons setting, how it hosts a control while shown, and how user
 * buttons survive repeated dialogs. Each dialog takes its setup from a DFLModalForm through
 * Configure. The full show goes through DFLModalFormManager, whose modal loop is ended by a
 * WinForms timer that clicks the accept button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation;
using Callalor.DDP.DesktopFoundationLayer.ModalFormManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;
using Callalor.DDP.DesktopObjects.Windows;
using Xunit;

namespace Callalor.DDP.Tests.DflBars
{
    public class ModalDialogTests
    {
        /// <summary>
        /// The three names are looked up in dialog.Controls, and the order A, B, C is the order
        /// compared against the expected captions.
        /// </summary>
        private static Button[] ChosenStandardButtons(Form dialog)
        {
            // The dialog marks the standard buttons of the chosen set with a Tag.
            return new[] { "dialogButtonA", "dialogButtonB", "dialogButtonC" }
                .Select(name => (Button)dialog.Controls[name])
                .Where(button => button.Tag != null)
                .ToArray();
        }

        [Theory]
        [InlineData(ModalDialogButtons.OkCancel, "OK|Cancel", "OK|Cancel")]
        [InlineData(ModalDialogButtons.YesNoCancel, "Yes|No|Cancel", "Yes|No|Cancel")]
        public void StandardButtonsAreCaptionedFromTheResources(ModalDialogButtons buttons, string captions, string results)
        {
            DFLModalForm modalForm = new DFLModalForm();
            modalForm.ModalDialogButtons = buttons;
            using (DFLModalDialog dialog = new DFLModalDialog())
            {
                dialog.Configure(modalForm);

                Button[] chosen = ChosenStandardButtons(dialog);
                Assert.Equal(captions, string.Join("|", chosen.Select(b => b.Text)));
                // A result of OK is written as "OK" and other results by their enum names, so
                // YesNoCancel expects Yes, No and Cancel.
                Assert.Equal(results, string.Join("|", chosen.Select(b => b.DialogResult == DialogResult.OK ? "OK" : b.DialogResult.ToString())));
                // The first chosen button must be the accept button and the last one the cancel
                // button.
                Assert.Same(chosen.First(), dialog.AcceptButton);
                Assert.Same(chosen.Last(), dialog.CancelButton);
                // The buttons stay inside the client area below the hosted control.
                Assert.All(chosen, b => Assert.True(b.Bottom <= dialog.ClientSize.Height && b.Right <= dialog.ClientSize.Width));
            }
        }

        [Fact]
        public void ModalFormWithOkCancelReturnsItsResultAndHostsItsControl()
        {
            DFLModalForm modalForm = new DFLModalForm();
            modalForm.ModalDialogButtons = ModalDialogButtons.OkCancel;
            modalForm.Title.Text = "Settings";
            DFLHostedUserControlDescription description = new DFLHostedUserControlDescription();
            description.AssemblyName = typeof(TextBox).Assembly.FullName;
            description.ControlTypeName = typeof(TextBox).FullName;
            modalForm.WindowHostedControl.SetByObject(description);

            List<string> events = new List<string>();
            modalForm.BeforeHostedControlCreate += (s, e) => events.Add("BeforeCreate");
            modalForm.HostedControlCreated += (s, e) => events.Add("Created");
            modalForm.BeforeHostedControlDestroy += (s, e) => events.Add("BeforeDestroy");
            modalForm.HostedControlDestroyed += (s, e) => events.Add("Destroyed");

            string title = null;
            object hostedControl = null;
            // ShowModalForm blocks in a modal loop, so a WinForms timer on the same thread checks
            // every 50 ms for a visible dialog and then clicks its accept button.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                DFLModalDialogBase dialog = modalForm.Dialog;
                // Early ticks may come before the dialog exists or is shown; they simply wait for
                // a later tick.
                if (dialog == null || !dialog.Visible)
                    return;
                timer.Stop();
                title = dialog.Text;
                // The hosted control is read while the dialog is still open, because it is
                // destroyed on close, as the event order checks.
                hostedControl = modalForm.GetHostedControl();
                ((Button)dialog.AcceptButton).PerformClick();
            };
            timer.Start();
            DialogResult result = new DFLModalFormManager().ShowModalForm(modalForm, null);
            // The timer is disposed only after the show, so ticks keep coming until the dialog
            // appears.
            timer.Dispose();

            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("Settings", title);
            Assert.IsType<TextBox>(hostedControl);
            // The hosted control is created when the form is shown and destroyed on close, each
            // step with its before and after event.
            Assert.Equal(new[] { "BeforeCreate", "Created", "BeforeDestroy", "Destroyed" }, events);
            // After closing, the form no longer holds a dialog.
            Assert.Null(modalForm.Dialog);
        }

        [Fact]
        public void UserButtonsAreShownAndKeptForTheNextShow()
        {
            DFLModalForm modalForm = new DFLModalForm();
            modalForm.ModalDialogButtons = ModalDialogButtons.UserButtons;
            modalForm.ModalDialogLayoutStyle = ModalDialogLayoutStyle.DialogbuttonsAtRight;
            // The buttons are added to the modal form rather than to a dialog, so the same objects
            // are placed into each new dialog.
            Button cancel = modalForm.AddStandardButton(ButtonTypes.Cancel);
            Button apply = modalForm.AddUserButton("Apply", new ButtonSettings { DialogResult = DialogResult.Retry }, null);

            // The second run shows that the buttons outlive the first dialog's disposal.
            for (int show = 0; show < 2; show++)
            {
                using (DFLModalDialog dialog = new DFLModalDialog())
                {
                    dialog.Configure(modalForm);
                    Assert.Same(dialog, cancel.Parent);
                    Assert.Equal("Cancel", cancel.Text);
                    Assert.Same(cancel, dialog.CancelButton);
                    Assert.Equal("Apply", apply.Text);
                    // At the right, the last button added is the topmost.
                    Assert.True(apply.Top < cancel.Top);
                    Assert.True(apply.Right <= dialog.ClientSize.Width);
                    // Taking the user buttons out before the using block ends keeps them from
                    // being disposed with the dialog, which the IsDisposed check confirms.
                    dialog.RemoveUserControls();
                }
                Assert.False(cancel.IsDisposed);
            }
        }
    }
}
