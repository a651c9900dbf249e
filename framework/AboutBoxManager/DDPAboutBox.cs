/*
 * Shows an about dialog for the components supplied by an AboutBoxManager. The constructor splits
 * the components into a normal list and an advanced list and fills the product list with the
 * normal ones. It then fills the main-component text, the legal text and the main image, falling
 * back to a branding service for the last two. Selecting a list entry runs
 * UpdateSelectedComponent, which reads the component at the same index in
 * _displayedComponentInfos, so that list and productList.Items must stay in step. The other
 * buttons open file details, a system information tool, a copy report with progress, or a
 * component's extra-info object.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;

using Callalor.DDP.DesktopServices.AboutBoxManager;
using Callalor.DDP.CoreServices;

namespace Callalor.DDP.AboutBoxManager
{
    /// <summary>
    /// Dialog form. The parameterless constructor only builds the controls and leaves
    /// _aboutBoxManager unset, so all the content comes from the constructor taking a manager.
    /// </summary>
    public class DDPAboutBox : Form
    {
        /// <summary>
        /// Components in the same order as their names in productList.Items. A list index is used
        /// directly as an index here, so every entry is added through AddComponentToList, which
        /// fills both lists together.
        /// </summary>
        private readonly ArrayList                 _displayedComponentInfos  = new ArrayList();
        /// <summary>
        /// Components not flagged Advanced. They are used to rebuild the list when advanced entries
        /// are hidden and are passed to the copy report.
        /// </summary>
        private readonly ArrayList                 _normalComponentInfos     = new ArrayList();
        /// <summary>
        /// Components flagged Advanced. They are appended to the list only while shown, and their
        /// count decides whether AdvancedBtn starts enabled.
        /// </summary>
        private readonly ArrayList                 _advancedComponentInfos   = new ArrayList();
        /// <summary>
        /// Source of the components, the main component and the localized strings; assigned only by
        /// the constructor that takes a manager.
        /// </summary>
        private readonly AboutBoxManager      _aboutBoxManager;

        /// <summary>
        /// True while advanced components are listed; inverted at the end of every AdvancedBtn
        /// click.
        /// </summary>
        private bool                          _advancedItemsVisible;
        /// <summary>
        /// Holds -1 until the first selection and after a failed one; UpdateSelectedComponent
        /// compares against it so reselecting the same entry does not redo the work.
        /// </summary>
        private int                           _formerSelectedItemInProductList = -1;

        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        ///
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button MainCompExtraInfoBtn;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.RichTextBox richTextBox1;
        /// <summary>
        /// Read-only box for the four about-box lines of the main component.
        /// </summary>
        private System.Windows.Forms.TextBox txtPredefined;
        /// <summary>
        /// Read-only box for the three about-box lines of the selected list entry.
        /// </summary>
        private System.Windows.Forms.TextBox AddInfoTxt;
        /// <summary>
        /// Holds display names only; the matching component objects live in
        /// _displayedComponentInfos at the same index.
        /// </summary>
        private System.Windows.Forms.ListBox productList;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox iconPic;
        private System.Windows.Forms.Button OkBtn;
        private System.Windows.Forms.Button systemInfoBtn;
        private System.Windows.Forms.Button ExtraInfoBtn;
        private System.Windows.Forms.Button FileInfoBtn;
        private System.Windows.Forms.Button CopyBtn;
        private System.Windows.Forms.Button AdvancedBtn;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;

        #region Konstruktoren

        /// <summary>
        /// Initialisiert eine neue Instanz von DDPAboutBox.
        /// </summary>
        /// 
        public DDPAboutBox()
        {
            // The wait cursor covers only control creation; the manager-free constructor fills in
            // nothing more.
            Cursor.Current = Cursors.WaitCursor;
            //
            // Erforderlich für die Unterstützung des Windows Form-Designers
            //
            InitializeComponent();
            Cursor.Current = Cursors.Default;
        }




        /// <summary>
        /// Initialisiert eine neue Instanz von DDPAboutBox.
        /// Bitte verwenden Sie diesen Konstruktor immer, damit der Anwendungsname und die Version im Form steht!
        /// </summary>
        ///
        public DDPAboutBox(AboutBoxManager  aboutManager)
        {
            //
            // Erforderlich für die Unterstützung des Windows Form-Designers
            //
            Cursor.Current = Cursors.WaitCursor;
            // Controls must exist before the component loop below touches productList and the
            // buttons.
            InitializeComponent();

            // Icon ausblenden, da es standardmaessig das aktuell angemeldete Icon ist.
            Icon = null;

            // All later handlers read components and strings through this reference.
            _aboutBoxManager = aboutManager;
            // With no component collection the list stays empty, and only the fallback legal text
            // and image further down are applied.
            if (_aboutBoxManager.Components != null)
            {
                // Each element is cast to DDPAssemblyComponentInfo, so the collection is expected
                // to hold only that type.
                foreach (DDPAssemblyComponentInfo component in _aboutBoxManager.Components)
                {
                    if (component.Advanced)
                    {
                        _advancedComponentInfos.Add(component);
                    }
                    else
                    {
                        _normalComponentInfos.Add(component);
                        AddComponentToList(component);
                        // After the first add this selects index 0 and shows that entry's details.
                        // Later repeats target the same index, which UpdateSelectedComponent
                        // ignores because it matches the index it last handled.
                        productList.SelectedIndex = 0;
                    }
                }
                // With no advanced components there is nothing to toggle, so the button is
                // disabled.
                AdvancedBtn.Enabled = (_advancedComponentInfos.Count > 0);

                DDPAssemblyComponentInfo      mainComponent            = _aboutBoxManager.MainComponent;
                string   infoText = string.Empty;
                IBrandingManagerService  brandingManagerService;

                if (mainComponent != null)
                {
                    // alle 4 Infos lesen
                    infoText = string.Empty;
                    infoText = infoText + mainComponent.GetAboutBoxInfo(0) + "\r\n";
                    infoText = infoText + mainComponent.GetAboutBoxInfo(1) + "\r\n";
                    infoText = infoText + mainComponent.GetAboutBoxInfo(2) + "\r\n";
                    infoText = infoText + mainComponent.GetAboutBoxInfo(3);
                    txtPredefined.Text = infoText;
 
                    // A null statement is treated like an empty one. The box then stays empty, so
                    // the branding text below fills it.
                    string      legalStatement = mainComponent.LegalStatement ?? string.Empty;
                    if (legalStatement != string.Empty)
                    {
                        richTextBox1.Text = legalStatement;
                    }

                    // Without a branding service the advanced and copy buttons are hidden. This
                    // check runs only when a main component exists.
                    brandingManagerService = CoreServiceManager.GetInstance().GetCoreService("{77DCA585-42A4-43be-937D-2659B66C7F11}") as IBrandingManagerService;
                    if (brandingManagerService == null)
                    {
                        AdvancedBtn.Visible = false;
                        CopyBtn.Visible     = false;
                    }

                    // The main-component button is visible only when the main component already
                    // carries an extra-info object; it is never created here.
                    MainCompExtraInfoBtn.Visible = (mainComponent.ExtraInfoInstance != null);
                }
            }

            // Also runs when there was no main component or no component collection, which makes
            // the branding string the default legal text.
            if (richTextBox1.Text == string.Empty)
            {
                IBrandingManagerService      bService = CoreServiceManager.GetInstance().GetCoreService("{77DCA585-42A4-43be-937D-2659B66C7F11}") as IBrandingManagerService;
                if (bService != null)
                {
                    richTextBox1.Text = bService.GetString("AboutBoxLegalStatement");
                }
            }

            Image image = null;
            // The component's own image is preferred; the branding bitmap is only a fallback.
            if (_aboutBoxManager.MainComponent != null)
            {
                image = _aboutBoxManager.MainComponent.MainImage;
            }

            if (image == null)
            {
                IBrandingManagerService bService = CoreServiceManager.GetInstance().GetCoreService("{77DCA585-42A4-43be-937D-2659B66C7F11}") as IBrandingManagerService;
                if (bService != null)
                {
                    image = bService.GetBitmap("AboutBoxMainImage");
                }
            }
            // If both sources give null, the image loaded from the form resources stays in place.
            if (image != null)
            {
                pictureBox1.Image = image;
            }

            Cursor.Current = Cursors.Default;
        }

        #endregion

        #region Eigenschaften
        /// <summary>
        /// Schaltet den sichtbaren Status des Buttons fuer Systeminfos ein und aus.
        /// </summary>
        public bool ShowSystemInfoButton
        {
            get
            {
                return systemInfoBtn.Visible;
            }
            set
            {
                systemInfoBtn.Visible = value;
            }
        }

        /// <summary>
        /// Schaltet den sichtbaren Status des Buttons fuer Zusatzinformationen ein und aus.
        /// </summary>
        public bool ShowFileInfoButton
        {
            get
            {
                return FileInfoBtn.Visible;
            }
            set
            {
                // Visibility only. UpdateSelectedComponent separately enables or disables this
                // button for each selected entry.
                FileInfoBtn.Visible = value;
            }
        }
        #endregion
        #region Methoden

        /// <summary>
        /// Finds the system information tool in HKLM. First it reads the Path value under the
        /// MSInfo key and uses it as is. If that value is absent, it reads the MSInfo value under
        /// the tools-location key, treats it as a folder and appends MSInfo32.exe. Returns an empty
        /// string when the first key is missing or neither value exists; the caller's File.Exists
        /// then rejects it.
        /// </summary>
        protected static string GetMsinfo32Path()
        {
            string msInfo32Path = string.Empty;
            RegistryKey regKey  = Registry.LocalMachine;
            object      val     = null;

            if (regKey != null)
            {
                regKey = regKey.OpenSubKey("Software\\Microsoft\\Shared Tools\\MSInfo");
                if (regKey != null)
                {
                    val = regKey.GetValue("Path");
                    // The key is closed before regKey is reused for the second lookup.
                    regKey.Close();

                    if (val != null)
                        msInfo32Path = val.ToString();
                    // The second key is tried only when the first key exists but has no Path
                    // value.
                    if (val == null)
                    {
                        regKey = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Shared Tools Location");
                        if (regKey != null)
                        {
                            val = regKey.GetValue("MSInfo");
                            regKey.Close();

                            if (val != null)
                            {
                                // A folder value of C:\Apps gives C:\Apps\MSInfo32.exe.
                                msInfo32Path = Path.Combine(val.ToString(), "MSInfo32.exe");
                            }
                        }
                    }
                }
            }
            return msInfo32Path;
        }

        /// <summary>
        /// Shows the details of the selected entry and decides which detail buttons are enabled.
        /// Work happens only for an in-range index that differs from the last handled one. The same
        /// index again sets restoreListSelection, so the buttons stay as they are. Any other index,
        /// such as -1 after the list is cleared, leaves both flags false and disables both buttons.
        /// </summary>
        private void UpdateSelectedComponent()
        {
            bool extraInfo = false;
            bool fileInfo  = false;
            bool restoreListSelection = false;
            string      infoText  = string.Empty;

            try
            {
                int selectedIndex = productList.SelectedIndex;
                if (selectedIndex >= 0 && selectedIndex < productList.Items.Count && selectedIndex != _formerSelectedItemInProductList)
                {
                    // Recorded before any loading, so that the catch block can reset it when
                    // something throws.
                    _formerSelectedItemInProductList = selectedIndex;
                    DDPAssemblyComponentInfo    component = (DDPAssemblyComponentInfo)_displayedComponentInfos[selectedIndex];
                    // An invalid entry gets a blank text and icon, but its associated files are
                    // still checked below.
                    if (component.IsValid)
                    {
                        // write info (multiple rows)

                        infoText = string.Empty;
                        infoText = infoText + component.GetAboutBoxInfo(0) + "\r\n";
                        infoText = infoText + component.GetAboutBoxInfo(1) + "\r\n";
                        infoText = infoText + component.GetAboutBoxInfo(2);
                        AddInfoTxt.Text = infoText;

                        // display the icon
                        iconPic.Image = component.Icon;

                        // display extraInfoButton , if exists ExtraInformation

                        if (component.ExtraInfo != string.Empty)
                        {
                            // The created instance is cached on the component, so the assembly is
                            // loaded and scanned only on the first selection that needs it.
                            IExtraInfo      info = component.ExtraInfoInstance;
                            if (info == null)
                            {
                                // try to instantiate the class
                                System.Reflection.Assembly  inspAssembly = System.Reflection.Assembly.LoadFrom(component.File);
                                if (inspAssembly != null)
                                {
                                    System.Type   extraInfoClass = null;
                                    bool     hasInterface   = false;

                                    // A load or type-read failure here ends in the catch block,
                                    // which reports ex.Message.
                                    Type[] aTypes = inspAssembly.GetTypes();

                                    foreach (Type type in aTypes)
                                    {
                                        // Substring match on the full type name: an ExtraInfo of
                                        // Info matches every type whose full name contains Info.
                                        // The first such type in GetTypes order that also
                                        // implements IExtraInfo is used.
                                        if (type.FullName.IndexOf(component.ExtraInfo) >= 0)
                                        {
                                            // The interface is looked up by name, so any interface
                                            // called IExtraInfo in that type's hierarchy
                                            // qualifies.
                                            if (type.GetInterface("IExtraInfo") != null)
                                            {
                                                hasInterface = true;
                                                extraInfoClass = type;
                                                break;
                                            }
                                        }
                                    }

                                    if (hasInterface)
                                    {
                                        // Case-insensitive lookup by full name through the type's
                                        // parameterless constructor. The result is stored on the
                                        // component for later selections and for
                                        // ExtraInfoBtn_Click.
                                        info = inspAssembly.CreateInstance(extraInfoClass.FullName, true) as IExtraInfo;
                                        component.ExtraInfoInstance = info;
                                    }
                                    else
                                    {
                                        // The format gets the ExtraInfo name as the first argument
                                        // and the file as the second. info stays null, so the
                                        // button stays disabled.
                                        string      format = AboutBoxManager.LoadString("ExtraInfoError");
                                        string      message = string.Format(format, component.ExtraInfo, component.File);

                                        MessageBox.Show(message, AboutBoxManager.LoadString("AboutBoxErrorTitle"));
                                    }
                                }
                            }

                            // Enabled only when an instance exists, which ExtraInfoBtn_Click
                            // depends on when it calls DoExtraInfo.
                            extraInfo = (info != null);
                        }
                    }
                    else
                    {
                        // Clears what a previous valid entry showed.
                        AddInfoTxt.Text = string.Empty;
                        iconPic.Image = null;
                    }

                    // display the FileInfoButton if exists associated Files
                    fileInfo = (component.GetAssociatedFiles().Length > 0);


                }
                else if (selectedIndex == _formerSelectedItemInProductList)
                {
                    // for handling the situation when the user clicks on the item that is already selected
                    restoreListSelection = true;
                }
            }
            catch (Exception ex)
            {
                // An assembly that cannot be loaded or whose types cannot be read is reported
                // here; selecting the entry again tries once more.
                _formerSelectedItemInProductList = -1;
                // The message is the exception text under the localized error title.
                MessageBox.Show(ex.Message, AboutBoxManager.LoadString("AboutBoxErrorTitle"));
            }
            finally
            {
                // check if we have to restore the last selected item of the product list:
                if (!restoreListSelection)
                {
                    // Skipped when the same entry was clicked again, so that a repeated click
                    // keeps the current button states.
                    ExtraInfoBtn.Enabled = extraInfo;
                    FileInfoBtn.Enabled  = fileInfo;
                }
            }
        }

        /// <summary>
        /// Picks the display name. A valid DDP assembly uses its first about-box line, or its file
        /// name when that line is empty. Another valid assembly uses its Title, and an invalid
        /// component uses its file name. A null component is ignored, so neither list changes.
        /// </summary>
        private void AddComponentToList(DDPAssemblyComponentInfo component)
        {
            if (component == null)
                return;

            string      componentName;
            if (component.IsValid)
            {
                if (component.IsDDPAssembly)
                {
                    // read Name from About-Entry
                    componentName    = component.GetAboutBoxInfo(0);
                    if (componentName == string.Empty)
                    {
                        // Name keeps only the file name and extension; a File of lib\Core.dll
                        // shows Core.dll.
                        componentName    = new FileInfo(component.File).Name;
                    }
                }
                else
                {
                    componentName    = component.Title;
                }
            }
            else
            {
                componentName    = new FileInfo(component.File).Name;
            }

            // The component first: Mono draws the new item inside Items.Add.
            _displayedComponentInfos.Add(component);
            // The name is added after the component, so the index the new item gets matches the
            // component's index.
            productList.Items.Add(componentName);
        }

        /// <summary>
        /// Gathers the components listed by every associated file of the selected entry, drops any
        /// that Equals one already gathered, and shows the rest in a DDPFileInfo dialog. With no
        /// selection the dialog still opens, with null Components.
        /// </summary>
        private void ShowFileInfo()
        {
            DDPComponentInfo[]   componentInfos = null;

            this.Cursor = Cursors.WaitCursor;
            try
            {
                int selectedIndex = productList.SelectedIndex;
                if (selectedIndex >= 0)
                {
                    DDPAssemblyComponentInfo    selectedComponentInfo = (DDPAssemblyComponentInfo)_displayedComponentInfos[selectedIndex];

                    ArrayList   componentList = new ArrayList();

                    {
                        foreach (string fileName in selectedComponentInfo.GetAssociatedFiles())
                        {
                            // A fresh loader for each file, so no state carries over between
                            // files.
                            FileListLoader  loader = new FileListLoader();
                            loader.LoadFileList(fileName);

                            DDPComponentInfo[]   components = loader.GetComponents();

                            bool isNew;
                            foreach (DDPComponentInfo component in components)
                            {
                                isNew = true;
                                // A linear search for each component keeps the order of first
                                // occurrence; the cost grows with the square of the total count.
                                foreach (DDPComponentInfo controlComponent in componentList)
                                {
                                    if (component.Equals(controlComponent))
                                    {
                                        isNew = false;
                                        break;
                                    }
                                }

                                if (isNew)
                                    componentList.Add(component);
                            }
                        }
                    }

                    // The ArrayList is copied into the typed array that DDPFileInfo.Components
                    // takes.
                    int      count = componentList.Count;
                    componentInfos = new DDPComponentInfo[count];
                    for (int i = 0; i < count; i++)
                    {
                        componentInfos[i] = (DDPComponentInfo)componentList[i];
                    }
                }
            }
            finally
            {
                // The cursor is restored even if loading throws; the exception then propagates and
                // no dialog is shown.
                this.Cursor = Cursors.Default;
            }

            {
                DDPFileInfo  fileInfo = new DDPFileInfo(_aboutBoxManager);
                fileInfo.Components = componentInfos;
                fileInfo.ShowDialog();
                // Disposed only after the modal dialog returns.
                fileInfo.Dispose();
            }
       }
        #endregion

        #region Ereignisbehandlungsroutinen für Buttonsklicks

       private void productList_SelectedIndexChanged(object sender, EventArgs e)
       {
           UpdateSelectedComponent();
       }
        /// <summary>
        /// The button is enabled only when UpdateSelectedComponent found or created
        /// ExtraInfoInstance for this entry.
        /// </summary>
        private void ExtraInfoBtn_Click(object sender, EventArgs e)
        {
            int sIndex = productList.SelectedIndex;
            if (sIndex >= 0)
            {
                DDPAssemblyComponentInfo component = (DDPAssemblyComponentInfo)_displayedComponentInfos[sIndex];
                component.ExtraInfoInstance.DoExtraInfo();
            }
        }

        /// <summary>
        /// Both the component and its extra-info object are null-checked, unlike the list-entry
        /// button.
        /// </summary>
        private void MainCompExtraInfoBtn_Click(object sender, EventArgs e)
        {
            DDPAssemblyComponentInfo   component = _aboutBoxManager.MainComponent;
            if (component != null  &&  component.ExtraInfoInstance != null)
            {
                component.ExtraInfoInstance.DoExtraInfo();
            }
        }

        /// <summary>
        /// Starts the external tool when its path exists, otherwise shows DDPSystemInfo. An
        /// exception from either route tries winmsd.exe, and if that fails too, shows the
        /// MsInfoMissing text.
        /// </summary>
        private void systemInfoBtn_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                try
                {
                    // get path for msinfo32.exe
                    string      msinfo32Path = GetMsinfo32Path();

                    // is the given msinfo32.exe still valid ?
                    if (File.Exists(msinfo32Path))
                    {
                        // start a new msinfo32.exe process
                        Process.Start(msinfo32Path);
                    }
                    else
                    {
                        // No msinfo32 off Windows (Mono reads no registry paths): the program's
                        // own system info dialog (WMI stand-in) shows the system instead.
                        using (DDPSystemInfo systemInfo = new DDPSystemInfo())
                        {
                            // The display is filled before the dialog is shown; the using block
                            // disposes it after the modal call returns.
                            systemInfo.SetSystemInfoDisplay();
                            systemInfo.ShowDialog(this);
                        }
                    }
                }
                catch
                {
                    try
                    {
                        // try it with winmsd.exe under WinNT/Win2k
                        Process.Start("winmsd.exe");
                    }
                    catch
                    {
                        // Last fallback; no tool could be started.
                        MessageBox.Show(AboutBoxManager.LoadString("MsInfoMissing"));
                    }
                }
            }
            finally
            {
                // The outer finally restores the cursor on every route, including the nested
                // fallbacks.
                this.Cursor = Cursors.Default;
            }
        }

        private void OkBtn_Click(object sender, EventArgs e)
        {
            // OkBtn also carries DialogResult Cancel, so a modal caller sees Cancel.
            Close();
        }

        /// <summary>
        /// Switches between listing only the normal components and listing normal plus advanced
        /// ones. It swaps the visibility of labels 1/2 and 3/4 and takes the button text from the
        /// manager's strings.
        /// </summary>
        private void AdvancedBtn_Click(object sender, EventArgs e)
        {
            string text;
            if (_advancedItemsVisible)
            {
                // hide
                label1.Visible = true;
                label2.Visible = true;
                label3.Visible = false;
                label4.Visible = false;

                // Saved before Clear, because clearing drops the selection.
                int savedSelectedIndex = productList.SelectedIndex;
                productList.Items.Clear();
                foreach (DDPAssemblyComponentInfo component in _normalComponentInfos)
                {
                    // The saved index is applied as soon as the list is long enough and index 0 is
                    // used until then. A saved 2 gives 0, 0, then 2 once three entries exist. An
                    // index that pointed at an advanced entry ends at 0.
                    AddComponentToList(component);
                    // if the committed index is in range, commit it
                    if (savedSelectedIndex < 0  ||  savedSelectedIndex >= productList.Items.Count)
                        productList.SelectedIndex = 0;
                    else
                        productList.SelectedIndex = savedSelectedIndex;
                }

                // The button now offers to show the advanced entries again.
                text = AboutBoxManager.LoadString("AdvancedButtonTextShow");
            }
            else
            {
                // show
                label3.Visible = true;
                label4.Visible = true;
                label1.Visible = false;
                label2.Visible = false;

                // Advanced entries are appended after the normal ones, so the indices of the
                // existing entries and the current selection stay valid.
                foreach (DDPAssemblyComponentInfo component in _advancedComponentInfos)
                {
                    AddComponentToList(component);
                }

                text = AboutBoxManager.LoadString("AdvancedButtonTextHide");
            }
            AdvancedBtn.Text = text;
            // Flipped last, so both branches above test the state from before the click.
            _advancedItemsVisible = !_advancedItemsVisible;
        }

        private void FileInfoBtn_Click(object sender, EventArgs e)
        {
            ShowFileInfo();
        }

        /// <summary>
        /// The report always gets both component lists and the main component, whichever entries
        /// are currently listed.
        /// </summary>
        private void CopyBtn_Click(object sender, EventArgs e)
        {
            DDPCopyInfoProgress         progress = new DDPCopyInfoProgress(_normalComponentInfos, _advancedComponentInfos, _aboutBoxManager.MainComponent);

            try
            {
                this.Cursor = Cursors.WaitCursor;
                // The report runs as the job of the progress bar, started when the dialog shows.
                if (progress.StartProgressBar())
                {
                    // The dialog opens only when StartProgressBar returns true.
                    progress.ShowDialog(this);
                }
                // Reached only on the normal route; on an exception the progress dialog is closed
                // and the exception rethrown.
                this.Cursor = Cursors.Default;
            }
            catch (Exception)
            {
                progress.Close();
                throw;
            }
        }
        #endregion

        /// <summary>
        /// painting of ComponentList
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DrawItemHandler(object sender, DrawItemEventArgs e) 
        {
            // Owner draw for productList. Text is white when selected, red for an invalid
            // component and black otherwise; red takes precedence over the selection white.
            ListBox    l     = (ListBox)sender;
            Color      brushColor = Color.Black;

            // Item height is 1.1 times the font height, truncated; a 13 px font gives 14.
            l.ItemHeight = (int)(e.Font.GetHeight() * 1.1);

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                brushColor = Color.White;
            }

            int      index = e.Index;
            if (index >= 0)
            {
                // Same index pairing as UpdateSelectedComponent, read as the base DDPComponentInfo
                // to check IsValid.
                DDPComponentInfo    component = (DDPComponentInfo)_displayedComponentInfos[index];
                if (component != null  &&  !component.IsValid)
                {
                    brushColor = Color.Red;
                }
            }

            // Guards against the -1 index the list passes when it has no item to draw.
            if (l.Items.Count > 0 && index >= 0)
            {
                String     myString = l.GetItemText(l.Items[index]);
                e.DrawBackground();
                e.DrawFocusRectangle();
                using (Brush myBrush = new SolidBrush(brushColor))
                {
                    e.Graphics.DrawString(myString, e.Font, myBrush, e.Bounds);
                }
            }
        }

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        /// 
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DDPAboutBox));
            this.label5 = new System.Windows.Forms.Label();
            this.MainCompExtraInfoBtn = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.txtPredefined = new System.Windows.Forms.TextBox();
            this.AddInfoTxt = new System.Windows.Forms.TextBox();
            this.productList = new System.Windows.Forms.ListBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.iconPic = new System.Windows.Forms.PictureBox();
            this.OkBtn = new System.Windows.Forms.Button();
            this.systemInfoBtn = new System.Windows.Forms.Button();
            this.ExtraInfoBtn = new System.Windows.Forms.Button();
            this.FileInfoBtn = new System.Windows.Forms.Button();
            this.CopyBtn = new System.Windows.Forms.Button();
            this.AdvancedBtn = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.iconPic)).BeginInit();
            this.SuspendLayout();
            // 
            // label5
            // 
            this.label5.AccessibleDescription = null;
            this.label5.AccessibleName = null;
            resources.ApplyResources(this.label5, "label5");
            this.label5.BackColor = System.Drawing.SystemColors.Window;
            this.label5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label5.Font = null;
            this.label5.Name = "label5";
            // 
            // MainCompExtraInfoBtn
            // 
            this.MainCompExtraInfoBtn.AccessibleDescription = null;
            this.MainCompExtraInfoBtn.AccessibleName = null;
            resources.ApplyResources(this.MainCompExtraInfoBtn, "MainCompExtraInfoBtn");
            this.MainCompExtraInfoBtn.BackgroundImage = null;
            this.MainCompExtraInfoBtn.Font = null;
            this.MainCompExtraInfoBtn.Name = "MainCompExtraInfoBtn";
            this.MainCompExtraInfoBtn.Click += new System.EventHandler(this.MainCompExtraInfoBtn_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            // 
            // richTextBox1
            // 
            this.richTextBox1.AccessibleDescription = null;
            this.richTextBox1.AccessibleName = null;
            resources.ApplyResources(this.richTextBox1, "richTextBox1");
            this.richTextBox1.BackColor = System.Drawing.SystemColors.Control;
            this.richTextBox1.BackgroundImage = null;
            this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBox1.Font = null;
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.TabStop = false;
            // 
            // txtPredefined
            // 
            this.txtPredefined.AccessibleDescription = null;
            this.txtPredefined.AccessibleName = null;
            resources.ApplyResources(this.txtPredefined, "txtPredefined");
            this.txtPredefined.BackColor = System.Drawing.SystemColors.Control;
            this.txtPredefined.BackgroundImage = null;
            this.txtPredefined.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPredefined.Name = "txtPredefined";
            this.txtPredefined.ReadOnly = true;
            this.txtPredefined.TabStop = false;
            // 
            // AddInfoTxt
            // 
            this.AddInfoTxt.AccessibleDescription = null;
            this.AddInfoTxt.AccessibleName = null;
            resources.ApplyResources(this.AddInfoTxt, "AddInfoTxt");
            this.AddInfoTxt.BackgroundImage = null;
            this.AddInfoTxt.Font = null;
            this.AddInfoTxt.Name = "AddInfoTxt";
            this.AddInfoTxt.ReadOnly = true;
            this.AddInfoTxt.TabStop = false;
            // 
            // productList
            // 
            this.productList.AccessibleDescription = null;
            this.productList.AccessibleName = null;
            resources.ApplyResources(this.productList, "productList");
            this.productList.BackgroundImage = null;
            this.productList.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.productList.Font = null;
            this.productList.Name = "productList";
            this.productList.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.DrawItemHandler);
            this.productList.SelectedIndexChanged += new System.EventHandler(this.productList_SelectedIndexChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.AccessibleDescription = null;
            this.pictureBox1.AccessibleName = null;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.BackgroundImage = null;
            this.pictureBox1.Font = null;
            this.pictureBox1.ImageLocation = null;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // iconPic
            // 
            this.iconPic.AccessibleDescription = null;
            this.iconPic.AccessibleName = null;
            resources.ApplyResources(this.iconPic, "iconPic");
            this.iconPic.BackgroundImage = null;
            this.iconPic.Font = null;
            this.iconPic.ImageLocation = null;
            this.iconPic.Name = "iconPic";
            this.iconPic.TabStop = false;
            // 
            // OkBtn
            // 
            this.OkBtn.AccessibleDescription = null;
            this.OkBtn.AccessibleName = null;
            resources.ApplyResources(this.OkBtn, "OkBtn");
            this.OkBtn.BackgroundImage = null;
            this.OkBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.OkBtn.Font = null;
            this.OkBtn.Name = "OkBtn";
            this.OkBtn.Click += new System.EventHandler(this.OkBtn_Click);
            // 
            // systemInfoBtn
            // 
            this.systemInfoBtn.AccessibleDescription = null;
            this.systemInfoBtn.AccessibleName = null;
            resources.ApplyResources(this.systemInfoBtn, "systemInfoBtn");
            this.systemInfoBtn.BackgroundImage = null;
            this.systemInfoBtn.Font = null;
            this.systemInfoBtn.Name = "systemInfoBtn";
            this.systemInfoBtn.Click += new System.EventHandler(this.systemInfoBtn_Click);
            // 
            // ExtraInfoBtn
            // 
            this.ExtraInfoBtn.AccessibleDescription = null;
            this.ExtraInfoBtn.AccessibleName = null;
            resources.ApplyResources(this.ExtraInfoBtn, "ExtraInfoBtn");
            this.ExtraInfoBtn.BackgroundImage = null;
            this.ExtraInfoBtn.Font = null;
            this.ExtraInfoBtn.Name = "ExtraInfoBtn";
            this.ExtraInfoBtn.Click += new System.EventHandler(this.ExtraInfoBtn_Click);
            // 
            // FileInfoBtn
            // 
            this.FileInfoBtn.AccessibleDescription = null;
            this.FileInfoBtn.AccessibleName = null;
            resources.ApplyResources(this.FileInfoBtn, "FileInfoBtn");
            this.FileInfoBtn.BackgroundImage = null;
            this.FileInfoBtn.Font = null;
            this.FileInfoBtn.Name = "FileInfoBtn";
            this.FileInfoBtn.Click += new System.EventHandler(this.FileInfoBtn_Click);
            // 
            // CopyBtn
            // 
            this.CopyBtn.AccessibleDescription = null;
            this.CopyBtn.AccessibleName = null;
            resources.ApplyResources(this.CopyBtn, "CopyBtn");
            this.CopyBtn.BackgroundImage = null;
            this.CopyBtn.Font = null;
            this.CopyBtn.Name = "CopyBtn";
            this.CopyBtn.Click += new System.EventHandler(this.CopyBtn_Click);
            // 
            // AdvancedBtn
            // 
            this.AdvancedBtn.AccessibleDescription = null;
            this.AdvancedBtn.AccessibleName = null;
            resources.ApplyResources(this.AdvancedBtn, "AdvancedBtn");
            this.AdvancedBtn.BackgroundImage = null;
            this.AdvancedBtn.Font = null;
            this.AdvancedBtn.Name = "AdvancedBtn";
            this.AdvancedBtn.Click += new System.EventHandler(this.AdvancedBtn_Click);
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Font = null;
            this.label1.Name = "label1";
            // 
            // label3
            // 
            this.label3.AccessibleDescription = null;
            this.label3.AccessibleName = null;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Font = null;
            this.label3.Name = "label3";
            // 
            // label2
            // 
            this.label2.AccessibleDescription = null;
            this.label2.AccessibleName = null;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Font = null;
            this.label2.Name = "label2";
            // 
            // label4
            // 
            this.label4.AccessibleDescription = null;
            this.label4.AccessibleName = null;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Font = null;
            this.label4.Name = "label4";
            // 
            // DDPAboutBox
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.label5);
            this.Controls.Add(this.MainCompExtraInfoBtn);
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.txtPredefined);
            this.Controls.Add(this.AddInfoTxt);
            this.Controls.Add(this.productList);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.iconPic);
            this.Controls.Add(this.OkBtn);
            this.Controls.Add(this.systemInfoBtn);
            this.Controls.Add(this.ExtraInfoBtn);
            this.Controls.Add(this.FileInfoBtn);
            this.Controls.Add(this.CopyBtn);
            this.Controls.Add(this.AdvancedBtn);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DDPAboutBox";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.iconPic)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Bereinigt alle verwendeten Ressourcen.
        /// </summary>
        /// 
        protected override void Dispose( bool disposing )
        {
            // Only managed cleanup runs when disposing; components holds imageList1.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            // The base form disposes the controls that were added to Controls.
            base.Dispose(disposing);
        }
    }
}
