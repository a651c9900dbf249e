/*
 * Builds and drives the options page for menu, tooltip, popup animation and window-list settings,
 * storing them as an XML fragment under the fixed key _persistGuid through the persistence
 * manager. LoadData reads that fragment, or the embedded default XML when nothing is stored yet,
 * and fills the fields and controls; SaveData rebuilds the fragment from them, stores and flushes
 * it, records each value with SaveOriginalValue and raises SettingsSaved. The change handlers
 * report each control's current value to CheckChangedValue under the same key and in the same form
 * that SaveData passes to SaveOriginalValue. The document window count is kept apart as a
 * parameter (DocWindowList / DisplayedWindowsInMenu) and is clamped to 4..16 when saved or reset.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using System.Xml;
using System.IO;
using System.Reflection;


using Callalor.DDP.BaseUtils.ResourceUtils;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopServices;
using Callalor.DDP.DesktopServices.DesktopLayoutManager;
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
using Callalor.DDP.DesktopServices.PersistenceManager;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.OptionDialogService;


namespace Callalor.DDP.DesktopFoundationLayer
{
    /// <summary>
    /// Option page for the menu, tooltip and window layout settings.
    /// </summary>
    public class DFLLayoutControl : OptionPageBase
    {
        #region ...members...

        /// <summary>
        /// Key under which the settings XML is stored and restored; SaveData also writes it into
        /// the root's persistenceGuid attribute.
        /// </summary>
        internal const string _persistGuid = "A2338A1A-720B-4ebc-BF1A-DFD4F2F2A818";

        /// <summary>
        /// Keys for the two menu flags that have no control on this page; the other settings use
        /// their control's Name as key.
        /// </summary>
        private const string _AlwaysShowFullMenus = "AlwaysShowFullMenus";
        private const string _ShowFullMenusOnHover = "ShowFullMenusOnHover";

        private readonly DesktopObjectPool _desktopObjectPool;
        private readonly IPersistenceManager _persistenceManager;
        private readonly AssemblyResourceDescription _resourceDescription;
        /// <summary>
        /// These two flags are set only from the loaded or default XML and are written back
        /// unchanged by SaveData.
        /// </summary>
        private bool _showFullMenus;
        private bool _showFullMenusOnHover;

        #endregion

        #region ...events

        public static event System.EventHandler ResetAll;
        public static event System.EventHandler ResetUsageData;
        public static event System.EventHandler ResetWindows;
        /// <summary>
        /// Raised (on the thread of the page's desktop) when the page has saved its settings.
        /// </summary>
        public static event System.EventHandler SettingsSaved;

        #endregion

        private System.ComponentModel.Container components = null;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox textBoxItemsWindowMenu;
		private System.Windows.Forms.Label labelDocWindowsInMenu;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox animation;
		private System.Windows.Forms.CheckBox showShortCutKeys;
		private System.Windows.Forms.CheckBox showToolTips;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button resetAll;
		private System.Windows.Forms.Button resetWindows;

        #region ...default...

        public DFLLayoutControl()
        {
            InitializeComponent();

            //Services
            _persistenceManager = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;


            // Create a desktop Object Pool, which is not used but used to append an assembly resources which are 
            // able to load by translator tool
            _desktopObjectPool = DesktopObjectPool.NewDesktopObjectPool();
            // A new GUID per instance, so each page instance registers a separate pool with the
            // pool manager.
            _desktopObjectPool.GUID = Guid.NewGuid().ToString();

            // Points the pool at this assembly's resource set so its strings are part of the
            // registered pool.
            _resourceDescription = _desktopObjectPool.NewAssemblyResourceDescription();
            _resourceDescription.Assembly = "DDP.DesktopFoundationLayer";
            _resourceDescription.BaseName = "Callalor.DDP.DesktopFoundationLayer.DesktopFoundationLayerResources";

            _desktopObjectPool.ResourceDescriptions.Add(_resourceDescription);

            IDesktopObjectPoolManager desktopObjectMgr = ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID) as IDesktopObjectPoolManager;
            desktopObjectMgr.CreateDesktopObjectPool(_desktopObjectPool);

        }
        #endregion
        protected override void ResetToDefaults()
        {
            // Without the persistence service nothing is reset and the controls keep their values.
            if (_persistenceManager == null)
            {
                return;
            }

            Assembly assembly = Assembly.GetExecutingAssembly();
            XmlDocument restoreXMLInfo = new XmlDocument();
            using (Stream manifestResourceStream = assembly.GetManifestResourceStream("Callalor.DDP.DesktopFoundationLayer.LayoutControlDefaultSettings.xml"))
            {
                if (manifestResourceStream == null)
                {
                    return;
                }
                // Each element read below must be present and hold text that bool.Parse accepts
                // (True or false, any case); a missing node or other text throws.
                restoreXMLInfo.Load(manifestResourceStream);
            }

            // AlwaysShowFullMenus
            XmlNode node = restoreXMLInfo.SelectSingleNode("OptionsSettings/AlwaysShowFullMenus");
            _showFullMenus = bool.Parse(node.InnerText);

            // ShowFullMenusOnHover
            node = restoreXMLInfo.SelectSingleNode("OptionsSettings/ShowFullMenusOnHover");
            _showFullMenusOnHover = bool.Parse(node.InnerText);

            // ShowToolTips
            node = restoreXMLInfo.SelectSingleNode("OptionsSettings/ShowToolTips");
            showToolTips.Checked = bool.Parse(node.InnerText);

            // ShowShortCutKeysInToolTips
            node = restoreXMLInfo.SelectSingleNode("OptionsSettings/ShowShortCutKeysInToolTips");
            showShortCutKeys.Checked = bool.Parse(node.InnerText);

            // Animation
            node = restoreXMLInfo.SelectSingleNode("OptionsSettings/PopupAnimation");
            SetAnimationIndex(node.InnerText);

            // The window count is read again from the stored parameter and clamped, not taken from
            // the defaults XML.
            SetWindowListData();
        }

        protected override void LoadData()
        {
            XmlDocument restoreXMLInfo = new XmlDocument();
            bool shallSave = false;

            // An empty string means nothing has been stored yet under this key, which selects the
            // embedded defaults.
            string s = _persistenceManager.RestoreXMLInfo(_persistGuid);

			if(s == String.Empty)
			{
                // Marks the defaults for writing back at the end, so the next load finds stored
                // XML.
                shallSave = true;
                Assembly assembly = Assembly.GetExecutingAssembly();
                using (Stream manifestResourceStream = assembly.GetManifestResourceStream("Callalor.DDP.DesktopFoundationLayer.LayoutControlDefaultSettings.xml"))
                {
                    if (manifestResourceStream == null)
                    {
                        return;
                    }
                    restoreXMLInfo.Load(manifestResourceStream);
                }
			}
			else
			{
                restoreXMLInfo.LoadXml(s);
			}

            // AlwaysShowFullMenus
            XmlNode node = restoreXMLInfo.SelectSingleNode("OptionsSettings/AlwaysShowFullMenus");
            _showFullMenus = bool.Parse(node.InnerText);

            // ShowFullMenusOnHover
            node = restoreXMLInfo.SelectSingleNode("OptionsSettings/ShowFullMenusOnHover");
            _showFullMenusOnHover = bool.Parse(node.InnerText);

            // ShowToolTips
            node = restoreXMLInfo.SelectSingleNode("OptionsSettings/ShowToolTips");
            showToolTips.Checked = bool.Parse(node.InnerText);

            // ShowShortCutKeysInToolTips
            node = restoreXMLInfo.SelectSingleNode("OptionsSettings/ShowShortCutKeysInToolTips");
            showShortCutKeys.Checked = bool.Parse(node.InnerText);

            // Animation
            node = restoreXMLInfo.SelectSingleNode("OptionsSettings/PopupAnimation");
            SetAnimationIndex(node.InnerText);
			

            // Anzahl der Dokumentfenster im Menue
            int itemsInWindowMenu = _persistenceManager.RestoreParameterInfo("DocWindowList", "DisplayedWindowsInMenu", 10);
            textBoxItemsWindowMenu.Text = itemsInWindowMenu.ToString();

            if (shallSave)
            {
                // Stores the defaults' InnerXml only on the first load, after every value has
                // parsed.
                _persistenceManager.SaveXMLInfo(_persistGuid, restoreXMLInfo.InnerXml);
            }
        }


        #region ...save...

        /// <summary>
        /// Order matters: the XML and count are stored, the store is flushed, the original values
        /// are recorded, and only then SettingsSaved is raised.
        /// </summary>
        protected override void SaveData()
        {
            // save option page data

            StringBuilder s = new StringBuilder();
            // bool.ToString yields True or False, which bool.Parse in LoadData reads back.
            s.Append("<OptionsSettings persistenceGuid='").Append(_persistGuid).Append("'>");
            s.Append("<AlwaysShowFullMenus>").Append(_showFullMenus.ToString()).Append("</AlwaysShowFullMenus>");
            s.Append("<ShowFullMenusOnHover>").Append(_showFullMenusOnHover.ToString()).Append("</ShowFullMenusOnHover>");
            s.Append("<ShowToolTips>").Append(showToolTips.Checked.ToString()).Append("</ShowToolTips>");
            s.Append("<ShowShortCutKeysInToolTips>").Append(showShortCutKeys.Checked.ToString()).Append("</ShowShortCutKeysInToolTips>");
            s.Append("<PopupAnimation>").Append(GetSelectedAnimationStyle()).Append("</PopupAnimation>");
            s.Append("</OptionsSettings>");

            XmlDocument doc = new XmlDocument();
            // Parsing the built string checks that it is well formed before its InnerXml is
            // stored.
            doc.LoadXml(s.ToString());
            _persistenceManager.SaveXMLInfo(_persistGuid, doc.InnerXml);


            // save number of document windows listed in the window menu
            int itemsPerDocumentWindowMenu;
            // Example: 2 is stored as 4, 20 as 16, 9 stays 9; text that is not an int, such as
            // abc, is replaced by the stored value through SetWindowListData and nothing is saved.
            if (int.TryParse(textBoxItemsWindowMenu.Text, out itemsPerDocumentWindowMenu))
            {
                if (itemsPerDocumentWindowMenu < 4)
                    itemsPerDocumentWindowMenu = 4;
                if (itemsPerDocumentWindowMenu > 16)
                    itemsPerDocumentWindowMenu = 16;
                // Writing the clamped value back raises TextChanged, so the change check sees what
                // will be recorded as original.
                textBoxItemsWindowMenu.Text = itemsPerDocumentWindowMenu.ToString();
                _persistenceManager.SaveParameterInfo("DocWindowList", "DisplayedWindowsInMenu", itemsPerDocumentWindowMenu);
            }
            else
            {
                SetWindowListData();
            }
            // After either branch the box holds a valid number, so this parse gives the value that
            // is recorded below.
            int.TryParse(textBoxItemsWindowMenu.Text, out itemsPerDocumentWindowMenu);


            // persist data on disk
            _persistenceManager.Flush();


            // Write original data
            SaveOriginalValue(_AlwaysShowFullMenus, _showFullMenus);
            // The two menu flags use the constant keys; these must match any later
            // CheckChangedValue for the same settings.
            SaveOriginalValue(_ShowFullMenusOnHover, _showFullMenusOnHover);
            // Control-backed settings use the control Name as key, the same key their change
            // handlers pass to CheckChangedValue.
            SaveOriginalValue(showToolTips.Name, showToolTips.Checked);
            SaveOriginalValue(showShortCutKeys.Name, showShortCutKeys.Checked);
            SaveOriginalValue(animation.Name, GetSelectedAnimationStyle());
            //save item doc document list menu item (as text, as TextBoxItemsWindowMenu_TextChanged reports it)
            SaveOriginalValue(textBoxItemsWindowMenu.Name, itemsPerDocumentWindowMenu.ToString());

            // Raised only after the data is flushed and the original values are recorded.
            if (SettingsSaved != null)
            {
                SettingsSaved(this, EventArgs.Empty);
            }
        }

        #endregion ...save...

        #region ...language handling...

        protected override void DoLanguageChange()
        {
            // Reapplies all localized texts and layout from the resources.
            TranslateUI();
        }
        #endregion ...language handling...

        #region ...private...

        /// <summary>
        /// Shows the stored count clamped to 4..16; with nothing stored it shows 10, and a stored
        /// 25 shows as 16.
        /// </summary>
        private void SetWindowListData()
        {
            int itemsInWindowMenu = _persistenceManager.RestoreParameterInfo("DocWindowList", "DisplayedWindowsInMenu", 10);
            if (itemsInWindowMenu < 4)
                itemsInWindowMenu = 4;
            if (itemsInWindowMenu > 16)
                itemsInWindowMenu = 16;
            textBoxItemsWindowMenu.Text = itemsInWindowMenu.ToString();
        }

        /// <summary>
        /// The index order must match the order of the animation.Items resources; no selection (-1)
        /// or an unknown index gives SystemDefault.
        /// </summary>
        private string GetSelectedAnimationStyle()
        {
            switch (animation.SelectedIndex)
            {
                case 0:
                    return "None";
                case 1:
                    return "SystemDefault";
                case 2:
                    return "Unfold";
                case 3:
                    return "Slide";
                case 4:
                    return "Fade";
                case 5:
                    return "Random";
                default:
                    return "SystemDefault";
            }
        }

		/// <summary>
		/// Inverse of GetSelectedAnimationStyle; any unknown string, including an empty one,
		/// selects SystemDefault at index 1.
		/// </summary>
		private void SetAnimationIndex(string animationString)
		{
            switch (animationString)
            {
                case "None":
                    animation.SelectedIndex = 0;
                    break;
                case "SystemDefault":
                    animation.SelectedIndex = 1;
                    break;
                case "Unfold":
                    animation.SelectedIndex = 2;
                    break;
                case "Slide":
                    animation.SelectedIndex = 3;
                    break;
                case "Fade":
                    animation.SelectedIndex = 4;
                    break;
                case "Random":
                    animation.SelectedIndex = 5;
                    break;
                default:
                    animation.SelectedIndex = 1;
                    break;
            }
		}

        private void TranslateUI()
        {
            // ComponentResourceManager picks the resource set for the current UI culture.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DFLLayoutControl));
            resources.ApplyResources(this, "$this");
            resources.ApplyResources(showToolTips, "showToolTips");
            resources.ApplyResources(showShortCutKeys, "showShortCutKeys");
            // ========================================
            // animation box
            resources.ApplyResources(animation, "animation");
            // Clearing the items drops the selection; it is selected again below.
            int selectedAnimation = animation.SelectedIndex;
            animation.Items.Clear();
            animation.Items.AddRange(new object[] {
			resources.GetString("animation.Items"),
			resources.GetString("animation.Items1"),
			resources.GetString("animation.Items2"),
			resources.GetString("animation.Items3"),
			resources.GetString("animation.Items4"),
			resources.GetString("animation.Items5")});
            // Setting the index raises SelectedIndexChanged, so the change check runs again with
            // the same style name.
            animation.SelectedIndex = selectedAnimation;
            // ========================================
            resources.ApplyResources(resetAll, "resetAll");
            resources.ApplyResources(resetWindows, "resetWindows");

            resources.ApplyResources(label1, "label1");
            resources.ApplyResources(groupBox1, "groupBox1");
            resources.ApplyResources(groupBox2, "groupBox2");
            resources.ApplyResources(textBoxItemsWindowMenu, "textBoxItemsWindowMenu");
            resources.ApplyResources(labelDocWindowsInMenu, "labelDocWindowsInMenu");
        }

        #region ...========== events ==========...

        /// <summary>
        /// Passes a bool, matching the bool SaveData records for this key.
        /// </summary>
        private void ShowToolTipsCheckedChangedEventHandler(object sender, System.EventArgs args)
        {
            CheckChangedValue(showToolTips.Name, showToolTips.Checked);
        }

        private void ShowShortCutKeysCheckedChangedEventHandler(object sender, System.EventArgs args)
        {
            CheckChangedValue(showShortCutKeys.Name, showShortCutKeys.Checked);
        }

        /// <summary>
        /// Reports the style name, not the index, so a change of language alone does not count as a
        /// change.
        /// </summary>
        private void AnimationValueChangedEventHandler(object sender, System.EventArgs args)
        {
            CheckChangedValue(animation.Name, GetSelectedAnimationStyle());
        }

        private void TextBoxItemsWindowMenu_TextChanged(object sender, EventArgs e)
        {
            // Passes the raw text, while SaveData records the parsed number as text; after a save
            // the box shows exactly that number.
            CheckChangedValue(textBoxItemsWindowMenu.Name, textBoxItemsWindowMenu.Text);
        }

        /// <summary>
        /// Resets the menu and toolbar layout through the layout service; nothing happens when the
        /// service is not registered.
        /// </summary>
        private void ResetAllClickEventHandler(object sender, System.EventArgs args)
        {
            IDesktopLayoutManager desktopLayoutManager = ServiceManager.GetInstance().QueryService(DesktopLayoutManagerService.GUID) as IDesktopLayoutManager;
            if (desktopLayoutManager != null)
            {
                desktopLayoutManager.ResetMenuAndToolbarLayout();
            }
        }

        /// <summary>
        /// Resets the tool window layout through the layout service; nothing happens when the
        /// service is not registered.
        /// </summary>
        private void ResetWindowsClickEventHandler(object sender, System.EventArgs args)
        {
            IDesktopLayoutManager desktopLayoutManager = ServiceManager.GetInstance().QueryService(DesktopLayoutManagerService.GUID) as IDesktopLayoutManager;
            if (desktopLayoutManager != null)
            {
                desktopLayoutManager.ResetToolWindowLayout();
            }
        }
        #endregion

        #endregion ...private...

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are disposed only when called from Dispose, not from a finalizer.
            if (disposing)
            {  
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// The change handlers are wired here, so the control updates made later by LoadData,
        /// ResetToDefaults and TranslateUI also raise them.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DFLLayoutControl));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.textBoxItemsWindowMenu = new System.Windows.Forms.TextBox();
            this.labelDocWindowsInMenu = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.animation = new System.Windows.Forms.ComboBox();
            this.showShortCutKeys = new System.Windows.Forms.CheckBox();
            this.showToolTips = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.resetAll = new System.Windows.Forms.Button();
            this.resetWindows = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.AccessibleDescription = null;
            this.groupBox2.AccessibleName = null;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.BackgroundImage = null;
            this.groupBox2.Controls.Add(this.textBoxItemsWindowMenu);
            this.groupBox2.Controls.Add(this.labelDocWindowsInMenu);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.animation);
            this.groupBox2.Controls.Add(this.showShortCutKeys);
            this.groupBox2.Controls.Add(this.showToolTips);
            this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox2.Font = null;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // textBoxItemsWindowMenu
            // 
            this.textBoxItemsWindowMenu.AccessibleDescription = null;
            this.textBoxItemsWindowMenu.AccessibleName = null;
            resources.ApplyResources(this.textBoxItemsWindowMenu, "textBoxItemsWindowMenu");
            this.textBoxItemsWindowMenu.BackgroundImage = null;
            this.textBoxItemsWindowMenu.Font = null;
            this.textBoxItemsWindowMenu.Name = "textBoxItemsWindowMenu";
            this.textBoxItemsWindowMenu.TextChanged += new System.EventHandler(this.TextBoxItemsWindowMenu_TextChanged);
            // 
            // labelDocWindowsInMenu
            // 
            this.labelDocWindowsInMenu.AccessibleDescription = null;
            this.labelDocWindowsInMenu.AccessibleName = null;
            resources.ApplyResources(this.labelDocWindowsInMenu, "labelDocWindowsInMenu");
            this.labelDocWindowsInMenu.Font = null;
            this.labelDocWindowsInMenu.Name = "labelDocWindowsInMenu";
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Font = null;
            this.label1.Name = "label1";
            // 
            // animation
            // 
            this.animation.AccessibleDescription = null;
            this.animation.AccessibleName = null;
            resources.ApplyResources(this.animation, "animation");
            this.animation.BackgroundImage = null;
            this.animation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.animation.Font = null;
            this.animation.Items.AddRange(new object[] {
            resources.GetString("animation.Items"),
            resources.GetString("animation.Items1"),
            resources.GetString("animation.Items2"),
            resources.GetString("animation.Items3"),
            resources.GetString("animation.Items4"),
            resources.GetString("animation.Items5")});
            this.animation.Name = "animation";
            this.animation.SelectedIndexChanged += new System.EventHandler(this.AnimationValueChangedEventHandler);
            // 
            // showShortCutKeys
            // 
            this.showShortCutKeys.AccessibleDescription = null;
            this.showShortCutKeys.AccessibleName = null;
            resources.ApplyResources(this.showShortCutKeys, "showShortCutKeys");
            this.showShortCutKeys.BackgroundImage = null;
            this.showShortCutKeys.Font = null;
            this.showShortCutKeys.Name = "showShortCutKeys";
            this.showShortCutKeys.CheckedChanged += new System.EventHandler(this.ShowShortCutKeysCheckedChangedEventHandler);
            // 
            // showToolTips
            // 
            this.showToolTips.AccessibleDescription = null;
            this.showToolTips.AccessibleName = null;
            resources.ApplyResources(this.showToolTips, "showToolTips");
            this.showToolTips.BackgroundImage = null;
            this.showToolTips.Font = null;
            this.showToolTips.Name = "showToolTips";
            this.showToolTips.CheckedChanged += new System.EventHandler(this.ShowToolTipsCheckedChangedEventHandler);
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this.resetAll);
            this.groupBox1.Controls.Add(this.resetWindows);
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox1.Font = null;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // resetAll
            // 
            this.resetAll.AccessibleDescription = null;
            this.resetAll.AccessibleName = null;
            resources.ApplyResources(this.resetAll, "resetAll");
            this.resetAll.BackgroundImage = null;
            this.resetAll.Font = null;
            this.resetAll.Name = "resetAll";
            this.resetAll.Click += new System.EventHandler(this.ResetAllClickEventHandler);
            // 
            // resetWindows
            // 
            this.resetWindows.AccessibleDescription = null;
            this.resetWindows.AccessibleName = null;
            resources.ApplyResources(this.resetWindows, "resetWindows");
            this.resetWindows.BackgroundImage = null;
            this.resetWindows.Font = null;
            this.resetWindows.Name = "resetWindows";
            this.resetWindows.Click += new System.EventHandler(this.ResetWindowsClickEventHandler);
            // 
            // DFLLayoutControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Font = null;
            this.Name = "DFLLayoutControl";
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
    }
}
