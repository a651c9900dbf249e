/*
 * Builds a Windows Forms modal dialog from a ModalForm description. Configure copies the title,
 * icon and window flags, hosts the described control in a panel, lays out the dialog buttons and
 * sizes the window. Button captions come from string resources in a per-dialog desktop object
 * pool. Configure registers that pool and ReleaseResources destroys it. A dictionary ties each
 * registered string to the button showing it, so a changed resource relabels that button. Control
 * host events are forwarded to the DFLModalForm, and validity changes of the hosted-control
 * reference rebuild or clear the hosted control. Configure must run before ReleaseResources,
 * RemoveUserControls or any handler, since they use the fields it sets.
 */
namespace Callalor.DDP.DesktopFoundationLayer.WindowsImplementation
{
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
using Callalor.DDP.FoundationObjects.Services;

    public class DFLModalDialogBase : System.Windows.Forms.Form
    {
        // Resource Stuff
        private readonly Dictionary<ResourceItem, Button> resourceItems;
        /// <summary>
        /// Assigned only by Configure. Most members dereference it, and several cast it to
        /// DFLModalForm, so they throw before Configure or when given any other ModalForm type.
        /// </summary>
        protected ModalForm modalForm;
        AssemblyResourceDescription resourceDescription;
        /// <summary>
        /// A new pool with a fresh GUID is made for each Configure call. ReleaseResources destroys
        /// it through the pool manager and sets this field back to null.
        /// </summary>
        DesktopObjectPool modalDialogDesktopObjectPool;
        /// <summary>
        /// These strings stay null until CreateResourceItems assigns them during Configure.
        /// ReleaseResources unsubscribes from them without a null check.
        /// </summary>
        ResourceString resourceStringAbort;
        ResourceString resourceStringRetry;
        ResourceString resourceStringCancel;
        ResourceString resourceStringIgnore;
        ResourceString resourceStringYes;
        ResourceString resourceStringNo;
        ResourceString resourceStringOk;
        ResourceString resourceStringHelp;

        /// <summary>
        /// Docked into the panel once a hosted control is created. Its four lifecycle events are
        /// relayed to the DFLModalForm.
        /// </summary>
        protected DFLControlHost controlHost;
        /// <summary>
        /// Not created in this class, yet ConfigureButtons sets their Location and other
        /// properties. They must therefore be assigned before Configure runs.
        /// </summary>
        protected Button dialogButtonA;
        protected Button dialogButtonB;
        protected Button dialogButtonC;
        /// <summary>
        /// The three slots sit 113 pixels apart at y 236. The designer puts the panel at (9, 9)
        /// with height 218, so it ends at 227 and the buttons start 9 pixels below it.
        /// </summary>
        protected Point locationA = new Point(9, 236);
        protected Point locationB = new Point(122, 236);
        protected Point locationC = new Point(235, 236);
        private Panel panel;
        /// <summary>
        /// Zero-sized and with no tab stop, so the user never sees or tabs to it. The Ok layout
        /// uses it as the CancelButton, so Escape still closes that dialog with
        /// DialogResult.Cancel.
        /// </summary>
        private Button Esc;
        /// <summary>
        /// Dispose disposes this container only when it is non-null.
        /// </summary>
        private Container components = null;

        /// <summary>
        /// InitializeComponent must come first because it creates the panel and the Esc button. The
        /// control host is only built here; Configure adds it to the panel if the form describes a
        /// hosted control.
        /// </summary>
        public DFLModalDialogBase()
        {
            InitializeComponent();

            // Anchored on all four sides, so the host resizes with the panel when the dialog is
            // resized.
            controlHost = new DFLControlHost();
            controlHost.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // Each of the four handlers casts modalForm to DFLModalForm. Host events raised before
            // Configure, or for another ModalForm type, would therefore throw.
            controlHost.BeforeControlCreated += new System.EventHandler(BeforeControlCreatedEventHandler);
            controlHost.BeforeControlDestroyed += new System.EventHandler(BeforeControlDestroyedEventHandler);
            controlHost.ControlCreated += new System.EventHandler(ControlCreatedEventHandler);
            controlHost.ControlDestroyed += new System.EventHandler(ControlDestroyedEventHandler);

            // Filled by ConfigureButtons with one entry per visible standard button.
            // Dictionary.Add throws on a duplicate key, so the fixed layouts can be set up only
            // once per dialog.
            resourceItems = new Dictionary<ResourceItem, Button>();
        }

        /// <summary>
        /// Das DFLControlHost der ModalDialogBase. Vom DFLModalForm werden Informationen ueber die
        /// zu hostende Control geholt, und diesem controlHost mitgeteilt.
        /// </summary>
        public DFLControlHost ControlHost
        {
            // Read-only. The host instance is created in the constructor and never replaced.
            get { return controlHost; }
        }

        /// <summary>
        ///  Configure wird vom ModalForm aufgerufen, von dem geholt
        ///  - Icon
        ///  - Location
        ///  - Title
        ///  - ControlBox
        ///  - MinimizeBox
        ///  - MaximizeBox
        ///  - HelpButton
        ///  - ShowInTaskBar
        /// </summary>
        /// <param name="mymodalForm">Das zu behandlende ModalForm</param>
        public void Configure(ModalForm mymodalForm)
        {
            // Stored first because ConfigureButtons, the size calculation and every event handler
            // read modalForm.
            modalForm = mymodalForm;

            // Order matters here. CreateResourceItems needs the resource description made here,
            // and ConfigureButtons later reads the Text of the strings it creates.
            CreateResourceDescription();
            CreateResourceItems();

            Text = mymodalForm.Title.Text;
            Icon = mymodalForm.Icon.Icon;

            // Title and Icon share one handler, which tells them apart by sender. ReleaseResources
            // removes both subscriptions.
            mymodalForm.Title.ResourceItemChanged += new ResourceItemChangedEventHandler(ResourceItemChangedEventHandler);
            mymodalForm.Icon.ResourceItemChanged += new ResourceItemChangedEventHandler(ResourceItemChangedEventHandler);

            ControlBox = mymodalForm.ControlBox;
            MinimizeBox = mymodalForm.MinimiseBox;
            MaximizeBox = mymodalForm.MaximiseBox;
            HelpButton = mymodalForm.HelpButton;
            ShowInTaskbar = mymodalForm.ShowInTaskBar;
            // A resizable form gets a sizable border. Otherwise the dialog uses a fixed dialog
            // frame.
            FormBorderStyle = mymodalForm.Resizable ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog;

            // With no reference, no control is hosted and the panel stays empty. The
            // ReferenceValid subscription below can still create one later.
            if (null != mymodalForm.WindowHostedControl.Reference)
            {
                controlHost.CreateHostedControl(mymodalForm.WindowHostedControl.Reference, false, true);
                controlHost.Visible = true;
                controlHost.Top = 0;
                controlHost.Left = 0;
                // Dock Fill makes the host follow the panel's size. The panel's own anchors then
                // tie it to the form.
                controlHost.Dock = DockStyle.Fill;
                Location = mymodalForm.Location;
                // A location the form gives is kept; without one the dialog stays centred.
                if (Point.Empty != mymodalForm.Location)
                    StartPosition = FormStartPosition.Manual;
                // The host is added to the panel only when a control was created at configure
                // time.
                panel.Controls.Add(controlHost);
            }
            // Subscribed whether or not a reference exists yet. A reference that becomes valid
            // later builds the control, and one that becomes invalid clears it.
            mymodalForm.WindowHostedControl.ReferenceInvalid += new ReferenceInvalidEventHandler(ReferenceInvalidEventHandler);
            mymodalForm.WindowHostedControl.ReferenceValid += new ReferenceValidEventHandler(ReferenceValidEventHandler);

            // Button fixed moved to derived classes, because dialog box style is needed
            ConfigureButtons();

            // is Size set in modalForm?
            if (Size.Empty != mymodalForm.Size)
            {
                // An explicit size wins outright, and GetMinimumSize is not consulted.
                Size = mymodalForm.Size;
            }
            else
            {
                // calculate size
                Size minimumFormSize = GetMinimumSize();
                // The panel needs the hosted control's size plus its margin on both sides. A 300
                // by 200 control with the panel at (9, 9) needs 318 by 218.
                Size minimumPanelSize = controlHost.OriginalControlSize;
                minimumPanelSize.Height += (2 * panel.Top);
                minimumPanelSize.Width += (2 * panel.Left);

                // GetMinimumSize is the space the buttons need outside the panel. With buttons at
                // the bottom the heights add and the wider width wins. With buttons at the right
                // the widths add and the taller height wins. A minimum of 344 by 45 and a panel
                // need of 318 by 218 give 344 by 263 at the bottom.
                ClientSize = (mymodalForm.ModalDialogLayoutStyle == ModalDialogLayoutStyle.DialogbuttonsAtBottom) ?
                    new Size(Math.Max(minimumFormSize.Width, minimumPanelSize.Width), minimumFormSize.Height + minimumPanelSize.Height) :
                    new Size(minimumFormSize.Width + minimumPanelSize.Width, Math.Max(minimumFormSize.Height, minimumPanelSize.Height));
            }
        }


        /// <summary>
        /// Takes each user button's Windows Forms button off the form. It assumes modalForm is a
        /// DFLModalForm whose UserButtons hold DFLButton items.
        /// </summary>
        public void RemoveUserControls()
        {
            System.Collections.IEnumerator enumerator = ((DFLModalForm)modalForm).UserButtons.GetEnumerator();
            while (enumerator.MoveNext())
            {
                DFLButton dflButton = (DFLButton)enumerator.Current;
                Controls.Remove(dflButton.GetButton);
            }
        }

        /// <summary>
        /// Meldet die Ereignisse ab und loescht das DesktopObjectPool dieser Dialogbox.
        /// Diese Methode muss von der erbenden Form aufgerufen werden, wenn diese zerstoert wird.
        /// </summary>
        internal void ReleaseResources()
        {
            // The modalForm guard covers only these form subscriptions. The button string
            // unsubscriptions below still require Configure to have run.
            if (null != modalForm)
            {
                modalForm.Title.ResourceItemChanged -= new ResourceItemChangedEventHandler(ResourceItemChangedEventHandler);
                modalForm.Icon.ResourceItemChanged -= new ResourceItemChangedEventHandler(ResourceItemChangedEventHandler);

                if (modalForm.WindowHostedControl != null)
                {
                    modalForm.WindowHostedControl.ReferenceInvalid -= new ReferenceInvalidEventHandler(ReferenceInvalidEventHandler);
                    modalForm.WindowHostedControl.ReferenceValid -= new ReferenceValidEventHandler(ReferenceValidEventHandler);
                }
            }

            // Removing a new delegate with the same target and method detaches the handler added
            // in CreateResourceItems, because delegates compare by target and method.
            resourceStringHelp.ResourceItemChanged -= new ResourceItemChangedEventHandler(ButtonResourceItemChangedEventHandler);
            resourceStringAbort.ResourceItemChanged -= new ResourceItemChangedEventHandler(ButtonResourceItemChangedEventHandler);
            resourceStringRetry.ResourceItemChanged -= new ResourceItemChangedEventHandler(ButtonResourceItemChangedEventHandler);
            resourceStringCancel.ResourceItemChanged -= new ResourceItemChangedEventHandler(ButtonResourceItemChangedEventHandler);
            resourceStringIgnore.ResourceItemChanged -= new ResourceItemChangedEventHandler(ButtonResourceItemChangedEventHandler);
            resourceStringYes.ResourceItemChanged -= new ResourceItemChangedEventHandler(ButtonResourceItemChangedEventHandler);
            resourceStringNo.ResourceItemChanged -= new ResourceItemChangedEventHandler(ButtonResourceItemChangedEventHandler);
            resourceStringOk.ResourceItemChanged -= new ResourceItemChangedEventHandler(ButtonResourceItemChangedEventHandler);

            // If the pool manager service is not available, the pool is not destroyed. The field
            // is still cleared below.
            IDesktopObjectPoolManager desktopObjectPoolManager =
                ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID) as IDesktopObjectPoolManager;
            if (desktopObjectPoolManager != null)
            {
                desktopObjectPoolManager.DestroyDesktopObjectPool(modalDialogDesktopObjectPool);
            }
            // Clearing the field lets a later Configure call start a fresh pool.
            this.modalDialogDesktopObjectPool = null;
        }

        /// <summary>
        /// Creates this dialog's private resource pool. It points the pool at the
        /// DesktopFoundationLayerResources base name in the executing assembly, so captions come
        /// from this layer's resources.
        /// </summary>
        private void CreateResourceDescription()
        {
            // Each dialog gets its own pool and description with fresh GUIDs, so two open dialogs
            // never share them.
            modalDialogDesktopObjectPool = DesktopObjectPool.NewDesktopObjectPool();
            modalDialogDesktopObjectPool.GUID = Guid.NewGuid().ToString();
            resourceDescription = modalDialogDesktopObjectPool.NewAssemblyResourceDescription();
            resourceDescription.GUID = Guid.NewGuid().ToString();
            resourceDescription.BaseName = "Callalor.DDP.DesktopFoundationLayer.DesktopFoundationLayerResources";
            // Uses the name of the executing assembly, which is the one containing this class.
            string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            resourceDescription.Assembly = assemblyName;
            modalDialogDesktopObjectPool.ResourceDescriptions.Add(resourceDescription);

            // add resource pool to resource manager
            IDesktopObjectPoolManager desktopObjectPoolManager =
                ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID) as IDesktopObjectPoolManager;
            if (desktopObjectPoolManager != null)
            {
                // Registering the pool with the manager is what ReleaseResources later undoes with
                // DestroyDesktopObjectPool.
                desktopObjectPoolManager.CreateDesktopObjectPool(modalDialogDesktopObjectPool);
            }
        }

        /// <summary>
        /// Creates the eight caption strings, links each back to the resource description, and
        /// subscribes each to the button relabel handler. Help is created here but no fixed layout
        /// shows it; only SetStandardTextAndResult uses its text.
        /// </summary>
        private void CreateResourceItems()
        {
            resourceStringHelp = resourceDescription.CreateString("Help");

            // defines the resources of the dialog buttons
            resourceStringAbort   = resourceDescription.CreateString("Abort");
            // Each key names an entry looked up under the description's base name.
            resourceStringRetry   = resourceDescription.CreateString("Retry");
            resourceStringCancel  = resourceDescription.CreateString("Cancel");
            resourceStringIgnore  = resourceDescription.CreateString("Ignore");
            resourceStringYes     = resourceDescription.CreateString("Yes");
            resourceStringNo      = resourceDescription.CreateString("No");
            resourceStringOk      = resourceDescription.CreateString("Ok");

            // sets the resource description reference of the string resources
            resourceStringHelp.ResourceDescription.SetByObject(resourceDescription);
            // Each string's ResourceDescription reference is set to the same description object
            // that created it.
            resourceStringAbort.ResourceDescription.SetByObject(resourceDescription);
            resourceStringRetry.ResourceDescription.SetByObject(resourceDescription);
            resourceStringCancel.ResourceDescription.SetByObject(resourceDescription);
            resourceStringIgnore.ResourceDescription.SetByObject(resourceDescription);
            resourceStringYes.ResourceDescription.SetByObject(resourceDescription);
            resourceStringNo.ResourceDescription.SetByObject(resourceDescription);
            resourceStringOk.ResourceDescription.SetByObject(resourceDescription);

            // assigns the changed-event for the resource items
            resourceStringHelp.ResourceItemChanged += new ResourceItemChangedEventHandler(ButtonResourceItemChangedEventHandler);
            // Every string reports to the same handler. That handler finds the button to update
            // through the resourceItems map.
            resourceStringAbort.ResourceItemChanged += new ResourceItemChangedEventHandler(ButtonResourceItemChangedEventHandler);
            resourceStringRetry.ResourceItemChanged += new ResourceItemChangedEventHandler(ButtonResourceItemChangedEventHandler);
            resourceStringCancel.ResourceItemChanged += new ResourceItemChangedEventHandler(ButtonResourceItemChangedEventHandler);
            resourceStringIgnore.ResourceItemChanged += new ResourceItemChangedEventHandler(ButtonResourceItemChangedEventHandler);
            resourceStringYes.ResourceItemChanged += new ResourceItemChangedEventHandler(ButtonResourceItemChangedEventHandler);
            resourceStringNo.ResourceItemChanged += new ResourceItemChangedEventHandler(ButtonResourceItemChangedEventHandler);
            resourceStringOk.ResourceItemChanged += new ResourceItemChangedEventHandler(ButtonResourceItemChangedEventHandler);
        }

        /// <summary>
        /// The four host handlers are pure relays to the DFLModalForm, which raises the matching
        /// events itself.
        /// </summary>
        private void ControlCreatedEventHandler(object sender, EventArgs args)
        {
            ((DFLModalForm) modalForm).FireControlCreatedEvent();
        }

        private void ControlDestroyedEventHandler(object sender, EventArgs args)
        {
            ((DFLModalForm) modalForm).FireControlDestroyedEvent();
        }

        private void BeforeControlCreatedEventHandler(object sender, EventArgs args)
        {
            ((DFLModalForm) modalForm).FireBeforeControlCreateEvent();
        }

        private void BeforeControlDestroyedEventHandler(object sender, EventArgs args)
        {
            ((DFLModalForm) modalForm).FireBeforeControlDestroyEvent();
        }

        private void ReferenceInvalidEventHandler(object sender, ReferenceInvalidEventArgs args)
        {
           // Passing null clears the hosted control when the form's reference becomes invalid.
           controlHost.CreateHostedControl(null);
        }

        private void ReferenceValidEventHandler(object sender, ReferenceValidEventArgs args)
        {
            // The sender is taken to be the HostedControlDescriptionReference that raised the
            // event. Its current reference rebuilds the hosted control.
            controlHost.CreateHostedControl(((HostedControlDescriptionReference)sender).Reference);
        }

        private void ResourceItemChangedEventHandler(ResourceItem sender, EventArgs args)
        {
            // Identifies the changed item by comparing it with the form's own Title and Icon. Any
            // other item is ignored.
            if (sender == modalForm.Title)
            {
                Text = modalForm.Title.Text;
            }
            else if (sender == modalForm.Icon)
            {
                Icon = modalForm.Icon.Icon;
            }
        }

        private void ButtonResourceItemChangedEventHandler(ResourceItem sender, EventArgs args)
        {
            // Looks up the button for the changed string and copies the new text to it. Only
            // strings added by the fixed layouts in ConfigureButtons are in the map, so changes to
            // other strings, such as Help, leave every button untouched.
            if (sender == null) return;

            Button button;
            if (resourceItems.TryGetValue(sender, out button))
            {
                button.Text = ((ResourceString)sender).Text;
            }
        }

        /// <summary>
        /// bestimmt die Position der Dialog-Knoepfe und macht sie sichtbarmacht
        /// [Virtual] Die ueberschriebene Methode muss zunaechst die Dialogknoepfe sichtbar machen, dann ruft sie
        /// die Standard-Methode auf und benennt die Knoepfe.
        /// </summary>
        protected virtual void ConfigureButtons()
        {
            // All three slots are positioned before any layout is chosen. A layout that hides a
            // button still leaves it at its slot.
            dialogButtonA.Location = locationA;
            dialogButtonB.Location = locationB;
            dialogButtonC.Location = locationC;

            // The layouts are checked one after another, and each sets visibility, Tag, caption,
            // DialogResult and the Accept and Cancel buttons for its own case. Visible buttons get
            // a fresh non-null Tag, and hidden ones get a null Tag.
            if (modalForm.ModalDialogButtons == ModalDialogButtons.AbortRetryIgnore)
            {
                dialogButtonA.Visible = true;
                dialogButtonA.Tag = new Object();
                dialogButtonB.Visible = true;
                dialogButtonB.Tag = new Object();
                dialogButtonC.Visible = true;
                dialogButtonC.Tag = new Object();
                dialogButtonA.Text = resourceStringAbort.Text;
                dialogButtonA.DialogResult = DialogResult.Abort;
                dialogButtonB.Text = resourceStringRetry.Text;
                dialogButtonB.DialogResult = DialogResult.Retry;
                dialogButtonC.Text = resourceStringIgnore.Text;
                dialogButtonC.DialogResult = DialogResult.Ignore;

                resourceItems.Add(resourceStringAbort, dialogButtonA);
                resourceItems.Add(resourceStringRetry, dialogButtonB);
                resourceItems.Add(resourceStringIgnore, dialogButtonC);

                // Enter chooses Abort, and Escape chooses Ignore, the rightmost button.
                AcceptButton = dialogButtonA;
                CancelButton = dialogButtonC;
            }

            if (modalForm.ModalDialogButtons == ModalDialogButtons.Ok)
            {
                dialogButtonA.Visible = true;
                dialogButtonA.Tag = new Object();
                dialogButtonB.Visible = false;
                dialogButtonB.Tag = null;
                dialogButtonC.Visible = false;
                dialogButtonC.Tag = null;
                dialogButtonA.Text = resourceStringOk.Text;
                dialogButtonA.DialogResult = DialogResult.OK;

                resourceItems.Add(resourceStringOk, dialogButtonA);

                AcceptButton = dialogButtonA;
                // Only one button is shown, so the hidden Esc button carries Cancel. Escape then
                // closes the dialog with DialogResult.Cancel.
                Esc.DialogResult = DialogResult.Cancel;
                CancelButton = Esc;
            }

            if (modalForm.ModalDialogButtons == ModalDialogButtons.OkCancel)
            {
                dialogButtonA.Visible = true;
                dialogButtonA.Tag = new Object();
                dialogButtonB.Visible = true;
                dialogButtonB.Tag = new Object();
                dialogButtonC.Visible = false;
                dialogButtonC.Tag = null;
                dialogButtonA.Text = resourceStringOk.Text;
                dialogButtonA.DialogResult = DialogResult.OK;
                dialogButtonB.Text = resourceStringCancel.Text;
                dialogButtonB.DialogResult = DialogResult.Cancel;

                resourceItems.Add(resourceStringOk, dialogButtonA);
                resourceItems.Add(resourceStringCancel, dialogButtonB);

                AcceptButton = dialogButtonA;
                CancelButton = dialogButtonB;
            }

            if (modalForm.ModalDialogButtons == ModalDialogButtons.RetryCancel)
            {
                dialogButtonA.Visible = true;
                dialogButtonA.Tag = new Object();
                dialogButtonB.Visible = true;
                dialogButtonB.Tag = new Object();
                dialogButtonC.Visible = false;
                dialogButtonC.Tag = null;
                dialogButtonA.Text = resourceStringRetry.Text;
                dialogButtonA.DialogResult = DialogResult.Retry;
                dialogButtonB.Text = resourceStringCancel.Text;
                dialogButtonB.DialogResult = DialogResult.Cancel;

                resourceItems.Add(resourceStringRetry, dialogButtonA);
                resourceItems.Add(resourceStringCancel, dialogButtonB);

                AcceptButton = dialogButtonA;
                CancelButton = dialogButtonB;
            }

            if (modalForm.ModalDialogButtons == ModalDialogButtons.YesNo)
            {
                dialogButtonA.Visible = true;
                dialogButtonA.Tag = new Object();
                dialogButtonB.Visible = true;
                dialogButtonB.Tag = new Object();
                dialogButtonC.Visible = false;
                dialogButtonC.Tag = null;
                dialogButtonA.Text = resourceStringYes.Text;
                dialogButtonA.DialogResult = DialogResult.Yes;
                dialogButtonB.Text = resourceStringNo.Text;
                dialogButtonB.DialogResult = DialogResult.No;

                resourceItems.Add(resourceStringYes, dialogButtonA);
                resourceItems.Add(resourceStringNo, dialogButtonB);

                AcceptButton = dialogButtonA;
                CancelButton = dialogButtonB;
            }

            if (modalForm.ModalDialogButtons == ModalDialogButtons.YesNoCancel)
            {
                dialogButtonA.Visible = true;
                dialogButtonA.Tag = new Object();
                dialogButtonB.Visible = true;
                dialogButtonB.Tag = new Object();
                dialogButtonC.Visible = true;
                dialogButtonC.Tag = new Object();
                dialogButtonA.Text = resourceStringYes.Text;
                dialogButtonA.DialogResult = DialogResult.Yes;
                dialogButtonB.Text = resourceStringNo.Text;
                dialogButtonB.DialogResult = DialogResult.No;
                dialogButtonC.Text = resourceStringCancel.Text;
                dialogButtonC.DialogResult = DialogResult.Cancel;

                resourceItems.Add(resourceStringYes, dialogButtonA);
                resourceItems.Add(resourceStringNo, dialogButtonB);
                resourceItems.Add(resourceStringCancel, dialogButtonC);

                AcceptButton = dialogButtonA;
                CancelButton = dialogButtonC;
            }

            if (modalForm.ModalDialogButtons == ModalDialogButtons.UserButtons)
            {
                // The user-button layout hides all three fixed buttons and adds none of its
                // buttons to resourceItems.
                ConfigureUserButtons();
            }
        }

        /// <summary>
        /// versteckt die Standard-Dialogknoepfe;
        /// positioniert die benutzerdefinierten Knoepfe
        /// </summary>
        private void ConfigureUserButtons()
        {
            // The count drives both loops and the starting tab index.
            int numberButtons = ((DFLModalForm)modalForm).UserButtons.Count;
            // Tab indices start at 10 plus the count and go down. With two buttons, index 0 gets
            // 12 and index 1 gets 11.
            int tabIndex = 10 + numberButtons;

            dialogButtonA.Visible = false;
            dialogButtonA.Tag = null;
            dialogButtonB.Visible = false;
            dialogButtonB.Tag = null;
            dialogButtonC.Visible = false;
            dialogButtonC.Tag = null;

            Button button = null;
            // Buttons are placed against the current ClientSize. Configure may change the size
            // afterwards, and the Bottom|Right anchor keeps them at that corner.
            if (modalForm.ModalDialogLayoutStyle == ModalDialogLayoutStyle.DialogbuttonsAtBottom)
            {
                // Starts at the bottom-right corner of the client area.
                Point topLeft = new Point(ClientSize);
                for (int i = 0; i < numberButtons; ++i)
                {
                    var dflButton = ((DFLModalForm)modalForm).UserButtons[i];
                    // Standard buttons get their caption and result from SetStandardTextAndResult.
                    // Other buttons are used as provided.
                    button = dflButton.IsStandardButton ? SetStandardTextAndResult(dflButton) : dflButton.GetButton;

                    button.TabIndex = tabIndex;
                    tabIndex--;
                    // Each button moves one width plus its margin further left, so list index 0 is
                    // the rightmost. With a client width of 344, 75-pixel buttons and a margin of
                    // 3, index 0 lands at x 266 and index 1 at x 188.
                    topLeft.X -= button.Size.Width + button.Margin.All;
                    // Every button sits one height plus margin above the bottom edge. With a
                    // height of 273, a 23-pixel button and a margin of 3, it lands at y 247.
                    topLeft.Y = ClientSize.Height - (button.Size.Height + button.Margin.All);
                    button.Location = topLeft;
                    button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                    Controls.Add(button);
                }
                // With no buttons, the panel grows down into the empty strip. A 273-pixel client
                // area and a panel at y 9 give a panel height of 255.
                if (numberButtons == 0)
                {
                    panel.Height = ClientSize.Height - 2 * panel.Top;
                }
            }
            else if (ModalDialogLayoutStyle.DialogbuttonsAtRight == modalForm.ModalDialogLayoutStyle)
            {
                // Starts at the top-right corner. The loop runs from the last button to the first,
                // so the last list entry ends up at the top.
                Point topLeft = new Point(ClientSize.Width, 0);
                for (int i = numberButtons-1; i >= 0; --i)
                {
                    var dflButton = ((DFLModalForm)modalForm).UserButtons[i];
                    button = dflButton.IsStandardButton ? SetStandardTextAndResult(dflButton) : dflButton.GetButton;

                    // Each button is right-aligned: a 75-pixel button with a margin of 3 in a
                    // 344-pixel client area sits at x 266.
                    topLeft.X = ClientSize.Width - (button.Size.Width + button.Margin.All);
                    // The margin goes above each button and its height is added after it. The
                    // first two buttons therefore land at y 3 and y 29.
                    topLeft.Y += button.Margin.All;
                    button.Location = topLeft;
                    button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                    Controls.Add(button);
                    topLeft.Y += button.Size.Height;
                }
                // With no buttons, the panel widens over the empty column. A 344-pixel client area
                // with the panel at x 9 gives a panel width of 326.
                if (numberButtons == 0)
                {
                    panel.Width = ClientSize.Width - 2 * panel.Left;
                }
            }
        }

        /// <summary>
        /// Sets the caption and DialogResult for a standard button type. Ok, Yes and Retry become
        /// the AcceptButton; Cancel, No, Abort and Ignore become the CancelButton. When several
        /// buttons claim the same role, the last one processed wins. Bottom layout goes from first
        /// to last in the list, and right layout goes from last to first.
        /// </summary>
        private Button SetStandardTextAndResult(DFLButton dflButton)
        {
            var button = dflButton.GetButton;
            if (dflButton.ButtonType == ButtonTypes.Ok)
            {
                button.Text = resourceStringOk.Text;
                button.DialogResult = DialogResult.OK;
                // Replaces any AcceptButton set earlier, including one from a previous button in
                // the loop.
                AcceptButton = button;
            }
            if (ButtonTypes.Cancel == dflButton.ButtonType)
            {
                button.Text = resourceStringCancel.Text;
                button.DialogResult = DialogResult.Cancel;
                CancelButton = button;
            }
            if (ButtonTypes.Yes == dflButton.ButtonType)
            {
                button.Text = resourceStringYes.Text;
                button.DialogResult = DialogResult.Yes;
                AcceptButton = button;
            }
            if (ButtonTypes.No == dflButton.ButtonType)
            {
                button.Text = resourceStringNo.Text;
                button.DialogResult = DialogResult.No;
                CancelButton = button;
            }
            if (ButtonTypes.Retry == dflButton.ButtonType)
            {
                button.Text = resourceStringRetry.Text;
                button.DialogResult = DialogResult.Retry;
                AcceptButton = button;
            }
            if (ButtonTypes.Abort == dflButton.ButtonType)
            {
                button.Text = resourceStringAbort.Text;
                button.DialogResult = DialogResult.Abort;
                CancelButton = button;
            }
            if (ButtonTypes.Ignore == dflButton.ButtonType)
            {
                button.Text = resourceStringIgnore.Text;
                button.DialogResult = DialogResult.Ignore;
                CancelButton = button;
            }
            if (ButtonTypes.Help == dflButton.ButtonType)
            {
                button.Text = resourceStringHelp.Text;
                button.DialogResult = DialogResult.None;
                // A Help button does not close the dialog, because its result is None. It also
                // switches on the form's caption help button.
                HelpButton = true;
            }
            return button;
        }
        /// <summary>
        /// Write-only access for derived classes to resize the panel that holds the hosted control.
        /// </summary>
        protected Size ContainerSize
        {
            set 
            { 
                panel.Size = value;
            }
        }

        /// <summary>
        /// berechnet die minimale Größe der Dialogbox;
        /// muss abgeleitet werden, falls die Größe nicht durch das Window vorgegeben ist.
        /// </summary>
        protected virtual Size GetMinimumSize()
        {
            // The base asks for no space outside the panel. Configure then sizes the client area
            // from the hosted control alone.
            return new Size(0, 0);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only the components container is disposed here. The resource pool and event
            // subscriptions are released by ReleaseResources.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel = new System.Windows.Forms.Panel();
            this.Esc = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.panel.Location = new System.Drawing.Point(9, 9);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(269, 218);
            this.panel.TabIndex = 6;
            // 
            // Esc
            // 
            this.Esc.Location = new System.Drawing.Point(0, 0);
            this.Esc.Name = "Esc";
            this.Esc.Size = new System.Drawing.Size(0, 0);
            this.Esc.TabIndex = 7;
            this.Esc.TabStop = false;
            // 
            // DFLModalDialogBase
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(344, 273);
            this.Controls.Add(this.Esc);
            this.Controls.Add(this.panel);
            this.Name = "DFLModalDialogBase";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ModalDialogBase";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
