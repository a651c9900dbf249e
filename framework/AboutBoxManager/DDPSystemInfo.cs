/*
 * Shows a fixed-size dialog with a tree of three WMI classes (Win32_ComputerSystem,
 * Win32_Processor, Win32_OperatingSystem) and a two-column list of the selected class's
 * properties. SetSystemInfoDisplay runs the WMI queries through GatherSystemInfo, which fills
 * three hashtables of property name to value, and then builds the tree. Selecting a node copies
 * the matching table into the list. The same hashtables feed GetFormattedInfo, which renders them
 * as aligned plain text, so that report reflects whatever the last gather produced. The tree
 * captions double as lookup keys in the selection handler.
 */
#region Using directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Management;
using System.Text;

using Microsoft.Samples;

using Callalor.DDP.FoundationObjects.Exceptions;

using System.Windows.Forms;
#endregion

namespace Callalor.DDP.AboutBoxManager
{
    /// <summary>
    /// Dialog showing operating system, computer and processor information.
    /// </summary>
    public class DDPSystemInfo : Form
    {
        private TreeView treeSysInfo;
        private Button button1;
        private ListView detailsDisplay;
        private LocalizationFilter localizationFilter;
        /// <summary>
        /// Maps each property name to a scalar value, taken from the first Win32_OperatingSystem
        /// instance that supplies that name. GatherSystemInfo clears and refills it.
        /// </summary>
        private readonly Hashtable _operatingSystemInfos;
        private readonly Hashtable _computerSystemInfos;
        /// <summary>
        /// Unlike the other two tables, this one never holds null values, because GatherSystemInfo
        /// filters them out.
        /// </summary>
        private readonly Hashtable _processorInfos;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private Container components;

        public DDPSystemInfo()
        {
            // InitializeComponent must run first because it creates detailsDisplay, which the
            // column setup below relies on.
            InitializeComponent();

            _operatingSystemInfos = new Hashtable();
            _computerSystemInfos = new Hashtable();
            _processorInfos = new Hashtable();
            // The list is in Details view, so these two localized columns hold each row's key and
            // value.
            detailsDisplay.Columns.Add(AboutBoxManager.LoadString("ItemColumnHeader"), 200, HorizontalAlignment.Left);
            detailsDisplay.Columns.Add(AboutBoxManager.LoadString("ValueColumnHeader"), 150, HorizontalAlignment.Left);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DDPSystemInfo));
            this.treeSysInfo = new System.Windows.Forms.TreeView();
            this.button1 = new System.Windows.Forms.Button();
            this.detailsDisplay = new System.Windows.Forms.ListView();
            this.localizationFilter = new Microsoft.Samples.LocalizationFilter();
            this.SuspendLayout();
            // 
            // treeSysInfo
            // 
            this.treeSysInfo.Anchor = (System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
            this.treeSysInfo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("treeSysInfo.BackgroundImage")));
            this.treeSysInfo.Font = ((System.Drawing.Font)(resources.GetObject("treeSysInfo.Font")));
            this.treeSysInfo.ImageIndex = -1;
            this.treeSysInfo.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("treeSysInfo.ImeMode")));
            this.treeSysInfo.Indent = 19;
            this.treeSysInfo.ItemHeight = 16;
            this.treeSysInfo.Location = ((System.Drawing.Point)(resources.GetObject("treeSysInfo.Location")));
            this.treeSysInfo.Name = "treeSysInfo";
            this.treeSysInfo.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("treeSysInfo.RightToLeft")));
            this.treeSysInfo.SelectedImageIndex = -1;
            this.treeSysInfo.Size = ((System.Drawing.Size)(resources.GetObject("treeSysInfo.Size")));
            this.treeSysInfo.TabIndex = 0;
            this.treeSysInfo.Text = resources.GetString("treeSysInfo.Text");
            this.treeSysInfo.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeSysInfo_AfterSelect);
            // 
            // button1
            // 
            this.button1.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.button1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button1.BackgroundImage")));
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button1.Font = ((System.Drawing.Font)(resources.GetObject("button1.Font")));
            this.button1.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
            this.button1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("button1.ImeMode")));
            this.button1.Location = ((System.Drawing.Point)(resources.GetObject("button1.Location")));
            this.button1.Name = "button1";
            this.button1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("button1.RightToLeft")));
            this.button1.Size = ((System.Drawing.Size)(resources.GetObject("button1.Size")));
            this.button1.TabIndex = 1;
            this.button1.Text = resources.GetString("button1.Text");
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // detailsDisplay
            // 
            this.detailsDisplay.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("detailsDisplay.BackgroundImage")));
            this.detailsDisplay.Font = ((System.Drawing.Font)(resources.GetObject("detailsDisplay.Font")));
            this.detailsDisplay.FullRowSelect = true;
            this.detailsDisplay.HeaderStyle = ((System.Windows.Forms.ColumnHeaderStyle)(System.Windows.Forms.ColumnHeaderStyle.Nonclickable));
            this.detailsDisplay.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("detailsDisplay.ImeMode")));
            this.detailsDisplay.Location = ((System.Drawing.Point)(resources.GetObject("detailsDisplay.Location")));
            this.detailsDisplay.MultiSelect = false;
            this.detailsDisplay.Name = "detailsDisplay";
            this.detailsDisplay.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("detailsDisplay.RightToLeft")));
            this.detailsDisplay.Size = ((System.Drawing.Size)(resources.GetObject("detailsDisplay.Size")));
            this.detailsDisplay.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.detailsDisplay.TabIndex = 2;
            this.detailsDisplay.Text = resources.GetString("detailsDisplay.Text");
            this.detailsDisplay.View = System.Windows.Forms.View.Details;
            // 
            // DDPSystemInfo
            // 
            this.AcceptButton = this.button1;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoScrollMargin = new System.Drawing.Size(0, 0);
            this.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.CancelButton = this.button1;
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.Controls.Add(this.detailsDisplay);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.treeSysInfo);
            this.Enabled = true;
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DDPSystemInfo";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = resources.GetString("$this.Text");
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Gather all of the information about the system.
        /// </summary>
        public void GatherSystemInfo()
        {
            // Every query in this method goes to the local machine's root\cimv2 namespace.
            ManagementScope mgrScope = new ManagementScope("\\\\localhost\\root\\cimv2");

            ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_OperatingSystem");

            ManagementObjectSearcher searcher = new ManagementObjectSearcher(mgrScope, query);

            _operatingSystemInfos.Clear();

            ManagementObjectCollection queryResults = searcher.Get();
            // Array-valued properties are skipped, and only the first value seen for a name is
            // kept. If several instances come back, later ones add only names not yet present.
            // Null values are stored here.
            foreach (ManagementObject osys in queryResults)
            {
				foreach( PropertyData prop in osys.Properties)
				{
                    if (!prop.IsArray)
					{
						if (!_operatingSystemInfos.ContainsKey(prop.Name))
						{
							_operatingSystemInfos.Add(prop.Name, prop.Value);
						}
					}
				}
            }

            query = new ObjectQuery("SELECT * FROM Win32_ComputerSystem");

            searcher = new ManagementObjectSearcher(mgrScope, query);

            queryResults = searcher.Get();
            _computerSystemInfos.Clear();

            foreach (ManagementObject comp in queryResults)
            {
                foreach (PropertyData prop in comp.Properties)
                {
                    if (!prop.IsArray)
                    {
                        if (!_computerSystemInfos.ContainsKey(prop.Name))
                        {
                            _computerSystemInfos.Add(prop.Name, prop.Value);
                        }
                    }
                }
            }

            // With several processors, this table describes the first one returned, plus any names
            // that only later ones supply.
            query = new ObjectQuery("SELECT * FROM Win32_processor");

            searcher = new ManagementObjectSearcher(mgrScope, query);

            queryResults = searcher.Get();
            _processorInfos.Clear();

            foreach (ManagementObject processor in queryResults)
            {
                foreach (PropertyData prop in processor.Properties)
                {
                    if (!prop.IsArray)
                    {
                        // Nulls are skipped here, so a name whose value is null on the first
                        // processor can still be filled from a later one.
                        if (!_processorInfos.ContainsKey(prop.Name) && prop.Value != null)
                        {
                            _processorInfos.Add(prop.Name, prop.Value);
                        }
                    }
                }
            }
        }

        public void SetSystemInfoDisplay()
        {
            // WMI is queried again on each call, and the tree is then rebuilt from scratch so that
            // repeated calls don't duplicate nodes.
            GatherSystemInfo();
            treeSysInfo.Nodes.Clear();

            // create root node
            TreeNodeCollection parent = CreateParentNode(AboutBoxManager.LoadString("SystemSummary"));

            // create children nodes
            CreateChildNode(parent, "Win32_ComputerSystem");
            // These captions must match the cases in treeSysInfo_AfterSelect; a renamed caption
            // would fall to the default branch and leave the list empty.
            CreateChildNode(parent, "Win32_Processor");
            CreateChildNode(parent, "Win32_OperatingSystem");
            // Update paints any invalidated areas before the tree is expanded.
            Update();
            treeSysInfo.ExpandAll();
        }

        private static string GetFormattedInfo(IDictionary table)
        {
            string result=string.Empty;

            // determine size of 1st col
            int maxlen=-1;
            // The first pass finds the longest key. The second pass pads each key with spaces to
            // that length plus one, then appends the value and CRLF. Example: keys Name and
            // Caption give maxlen 7+1=8, so Name gets four spaces and Caption one. An empty table
            // yields an empty string, and line order follows the dictionary's enumeration.
            IDictionaryEnumerator enumerator = table.GetEnumerator();
            while (enumerator.MoveNext())
            {
                string key = enumerator.Key.ToString();
                maxlen = Math.Max(key.Length, maxlen);
            }
            // The extra column guarantees at least one space between the longest key and its
            // value.
            maxlen++;
            
            enumerator = table.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Keys with null values are left out of the text, but they still counted toward
                // the width above.
                if (enumerator.Value != null)
                {
                    string line;

                    string key = enumerator.Key.ToString();
                    string value = enumerator.Value.ToString();
                    line=key;

                    for (int i = key.Length; i < maxlen; i++)
                    {
                        line+=" ";
                    }
                    line = line + value + "\r\n";
                    result += line;
                }
            }

            return result;
        }

        private static void AddCRLF(StringBuilder strBld)
        {
            strBld.Append("\r\n");
        }

        private static void AddHeader(string header, StringBuilder strBld)
        {
            AddCRLF(strBld);
            strBld.Append(header); AddCRLF(strBld);
            // The underline repeats '=' once per header character, so it is exactly as wide as the
            // header.
            strBld.Append('=',header.Length); AddCRLF(strBld);
        }

        /// <summary>
        /// Builds a text report in the same order as the tree: each section is a blank line, the
        /// class name, an underline, then the aligned rows. It reads the tables without querying,
        /// so before any gather each section has a header and no rows.
        /// </summary>
        public string GetFormattedInfo()
        {
            StringBuilder strBld = new StringBuilder();

            AddHeader("Win32_ComputerSystem",strBld);
            strBld.Append(GetFormattedInfo(_computerSystemInfos));

            AddHeader("Win32_Processor",strBld);
            strBld.Append(GetFormattedInfo(_processorInfos));

            AddHeader("Win32_OperatingSystem",strBld);
            strBld.Append(GetFormattedInfo(_operatingSystemInfos));

            return strBld.ToString();
        }

        // create the root node for the tree
        private TreeNodeCollection CreateParentNode(string stringName)
        {
            TreeNode parenttn = new TreeNode(stringName);
            treeSysInfo.Nodes.Add(parenttn);

            // The new node's child collection is returned so that children can be attached under
            // the root.
            return parenttn.Nodes;
        }

        // create a child node for the tree
        private static TreeNodeCollection CreateChildNode(TreeNodeCollection nodeCollection, string stringCaption)
        {
            TreeNode childtn = new TreeNode(stringCaption);
            nodeCollection.Add(childtn);
            return childtn.Nodes;
        }

        // update the display info with detailed hardware and software information
        private void UpdateDisplayDetails(IDictionary info)
        {
            // A null dictionary leaves the current rows untouched rather than clearing them.
            if (info == null)
            {
                return;
            }
            detailsDisplay.Items.Clear();

            IDictionaryEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                string[] rowItems = new string[2];
                rowItems[0] = enumerator.Key.ToString();
                // Null values appear as empty cells. Rows end up ordered by key because
                // detailsDisplay sorts ascending on item text.
                rowItems[1] = enumerator.Value != null ? enumerator.Value.ToString() : string.Empty;
                ListViewItem newItem = new ListViewItem(rowItems);
                detailsDisplay.Items.Add(newItem);
            }
            Update();
        }

        // user has selected to close the info window
        private void button1_Click(object sender, EventArgs e)
        {
            // The button is also the form's accept and cancel button, so Enter and Escape reach
            // this same close path.
            Close();
        }

        // user is selecting a new item in the tree; if it is a hardware item - get more info
        private void treeSysInfo_AfterSelect(object sender, TreeViewEventArgs e)
        {
            string selectedChild;

            selectedChild = e.Node.Text;
            // Matching is by node text, so the root summary node hits the default branch and
            // empties the list.
            switch (selectedChild)
            {
                case "Win32_ComputerSystem":
                    UpdateDisplayDetails(_computerSystemInfos);
                    break;
                case "Win32_OperatingSystem":
                    UpdateDisplayDetails(_operatingSystemInfos);
                    break;
                case "Win32_Processor":
                    UpdateDisplayDetails(_processorInfos);
                    break;
                default:
                    detailsDisplay.Items.Clear();
                    break;
            }
        }
    }
}
