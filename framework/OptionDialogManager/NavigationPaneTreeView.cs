/*
 * Tree view for the options dialog's navigation pane, built from a list of top-level OptionFolder
 * objects. Setup clears the tree and builds it recursively. It tags each tree node with an
 * OptionNodeReference, which the lookups, language refresh and image updates later read back.
 * Folders and pages are told apart by comparing the runtime type's full name with two constant
 * strings. Image indexes refer to the embedded image list: 0 for collapsed folders, 1 for expanded
 * ones, and 4 and 2 for pages when normal and selected.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Callalor.DDP.OptionDialogService;   // for IOptionNode


namespace Callalor.DDP.OptionDialogManager
{
    /// <summary>
    /// Summary description for NavigationPaneTreeView.
    /// </summary>
    internal class NavigationPaneTreeView : System.Windows.Forms.TreeView
    {
        /// <summary>
        /// Compared with GetType().ToString(), which is the exact runtime type's full name, so a
        /// subclass of OptionFolder or OptionPage would match neither constant and be left out of
        /// the tree.
        /// </summary>
        const string FolderOptionNodeType = "Callalor.DDP.OptionDialogManager.OptionFolder";
        const string OptionPageType = "Callalor.DDP.OptionDialogManager.OptionPage";

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList treeNodeImages;

        public NavigationPaneTreeView()
        {
            InitializeComponent();

            // Assigned after InitializeComponent, which creates the image list that every
            // ImageIndex set in this class refers to.
            this.ImageList = treeNodeImages;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Set the expanded / collapsed image according to Expanded property.
        /// </summary>
        private static void UpdateImage(TreeNode node)
        {
            // Expanded nodes get image 1, but a collapsed node gets image 0 only if it has
            // children, so a collapsed leaf keeps the image it was given when added.
            if (node.IsExpanded)
            {
                node.SelectedImageIndex = 1;
                node.ImageIndex = 1;
            }
            else if (node.Nodes.Count > 0 && !node.IsExpanded)
            {
                node.SelectedImageIndex = 0;
                node.ImageIndex = 0;
            }
        }


        #region overrides

        protected override void OnAfterCollapse(TreeViewEventArgs args)
        {
            UpdateImage(args.Node);
            base.OnAfterCollapse(args);
        }

        protected override void OnAfterExpand(TreeViewEventArgs args)
        {
            UpdateImage(args.Node);
            base.OnAfterExpand(args);
        }

        #endregion

        /// <summary>
        /// recursion
        /// </summary>
        private static void AddPagesAndSubNodes(OptionFolder optionFolder, TreeNode treeNode)
        {
            // Add Pages
            for (int i = 0; i < optionFolder.OptionList.Count; i++)
            {
                OptionNode optionNode = optionFolder.OptionList[i];
                IOptionNode newNode = optionNode;

                string optionNodeType = optionNode.GetType().ToString();

                // Pages are added in this first pass and folders in the second, so under each
                // folder all pages come before the subfolders, whatever their order in OptionList.
                if (optionNodeType == OptionPageType)
                {
                    TreeNode pageTreeNode = new TreeNode();
                    pageTreeNode.SelectedImageIndex = 2;
                    pageTreeNode.ImageIndex = 4;
                    pageTreeNode.ToolTipText = newNode.GetDescription();
                    pageTreeNode.Text = newNode.GetName();
                    pageTreeNode.Tag = new OptionNodeReference(newNode);
                    treeNode.Nodes.Add(pageTreeNode);
                }
            }

            // now, the folders
            foreach (OptionNode optionNode in optionFolder.OptionList)
            {
                IOptionNode newNode = optionNode;
                if (optionNode.GetType().ToString() == FolderOptionNodeType)
                {
                    TreeNode folderTreeNode = new TreeNode();
                    folderTreeNode.ToolTipText = newNode.GetDescription();
                    folderTreeNode.Text = newNode.GetName();
                    folderTreeNode.SelectedImageIndex = 0;      // closed folder image
                    folderTreeNode.ImageIndex = 0;              // closed folder image
                    folderTreeNode.Tag = new OptionNodeReference(newNode);
                    // The subfolder is attached before the recursive call below fills it, so its
                    // pages and folders become children of folderTreeNode at any nesting depth.
                    treeNode.Nodes.Add(folderTreeNode);
                    // do this once again (this is the recursion)
                    AddPagesAndSubNodes((OptionFolder)optionNode, folderTreeNode);
                }
            }
            // end recursion
        }

        /// <summary>
        /// Searches depth-first and sets SelectedNode on a GUID match. A match stops only the
        /// descent below that node, while siblings and later roots are still searched, so with
        /// duplicate GUIDs the last match in traversal order wins. With no match, SelectedNode is
        /// left as it was. A Tag that is not an OptionNodeReference makes the cast throw.
        /// </summary>
        private void FindNode(TreeNode treeNode, string guid)
        {
            OptionNodeReference nodeReference = (OptionNodeReference)treeNode.Tag;
            IOptionNode optionNode = nodeReference.GetOptionNode();
            if (optionNode != null)
            {
                if (optionNode.GetGUID() == guid)
                {
                    SelectedNode = treeNode;

                    return;
                }
                else
                {
                    // recursion
                    foreach (TreeNode tn in treeNode.Nodes)
                    {
                        FindNode(tn, guid);
                    }
                    // end recursion
                }
            }
        }

        #region Designer generated Code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NavigationPaneTreeView));
            this.treeNodeImages = new System.Windows.Forms.ImageList(this.components);
            // 
            // treeNodeImages
            // 
            this.treeNodeImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.treeNodeImages.ImageSize = new System.Drawing.Size(16, 16);
            this.treeNodeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeNodeImages.ImageStream")));
            this.treeNodeImages.TransparentColor = System.Drawing.Color.Transparent;

        }

        #endregion

        /// <summary>
        /// Rebuilds the whole tree. Every top-level entry starts with the closed folder image, and
        /// its contents are added by AddPagesAndSubNodes.
        /// </summary>
        public void Setup(List<OptionFolder> topLevelNodes)
        {
            // Clear
            this.Nodes.Clear();

            // Add Nodes
            foreach (OptionFolder optionNode in topLevelNodes)
            {
                IOptionNode newNode = optionNode;
                TreeNode treeNode = new TreeNode();
                treeNode.ToolTipText = newNode.GetDescription();
                treeNode.Text = newNode.GetName();
                treeNode.SelectedImageIndex = 0;        // closed folder image
                treeNode.ImageIndex = 0;                // closed folder image
                treeNode.Tag = new OptionNodeReference(newNode);
                Nodes.Add(treeNode);
                // Ok now all the rest
                AddPagesAndSubNodes(optionNode, treeNode);
            }
        }

        public void SelectTreeNodeByGuid(string guid)
        {
            try
            {
                foreach (TreeNode tn in Nodes)
                {
                    FindNode(tn, guid);
                }
                if (SelectedNode != null)
                {
                    SelectedNode.EnsureVisible();
                }
            }
            catch
            {
                // Any exception during the search, such as a failed Tag cast, falls back to
                // selecting the first root node.
                if (Nodes[0] != null)
                {
                    SelectedNode = Nodes[0];
                }
            }
        }

        /// <summary>
        /// Overload
        /// </summary>
        public IOptionControl GetControlForSelectedNode()
        {
            // Returns null when there is no option node; otherwise GetControl lets the node create
            // its control on first use.
            IOptionNode n = GetOptionNodeForSelectedTreeNode();
            if (n == null)
                return null;
            return n.GetControl();
        }


        /// <summary>
        /// When the selected tree node has children, the loop follows FirstNode down to a leaf and
        /// returns that leaf's node. Example: folder A is selected, its first child is folder B,
        /// and B's first child is page P; the result is P, so selecting a folder yields its first
        /// page.
        /// </summary>
        public IOptionNode GetOptionNodeForSelectedTreeNode()
        {
            TreeNode tn = SelectedNode;
            if (0 < tn.Nodes.Count)
            {
                for (; 0 < tn.Nodes.Count; tn = tn.FirstNode)
                {
                }
            }
            OptionNodeReference nodeReference = (OptionNodeReference)tn.Tag;
            return nodeReference.GetOptionNode();
        }

        public void DoLanguageChange()
        {
            // Change the Graphics for this nodes
            foreach (TreeNode tn in Nodes)
            {
                DoLanguageChange(tn);
            }
        }
        
        /// <summary>
        /// recursion
        /// </summary>
        private static void DoLanguageChange(TreeNode treeNode)
        {
            OptionNodeReference nodeReference = treeNode.Tag as OptionNodeReference;

            if (nodeReference != null)
            {
                IOptionNode optionNode = nodeReference.GetOptionNode();

                if (optionNode != null)
                {
                        // Only reads the node's current name and description, so the tree shows
                        // the new language only once the option nodes have reloaded their own
                        // strings.
                        treeNode.ToolTipText = optionNode.GetDescription();
                        treeNode.Text = optionNode.GetName();

                        // With a non-standard DPI setting the node's control is disposed, so the
                        // next GetControl call builds it anew through CheckControl.
                        if (!OptionDialogForm.StandardDPISetting)
                        {
                            // no ChangeSubNodesLanguage call here anymore, because this is done at the OptionNodeList properties
                                ((OptionNode)optionNode).DisposeControl();
                        }
                }
            }

            foreach (TreeNode childNode in treeNode.Nodes)
            {       
                DoLanguageChange(childNode);
            }
        }
        /// <summary>
        /// recursion
        /// </summary>
        private static void PrepareShowNodes(TreeNode treeNode)
        {
            OptionNodeReference nodeReference = treeNode.Tag as OptionNodeReference;

            if (nodeReference != null)
            {
                IOptionNode optionNode = nodeReference.GetOptionNode();

                // Only folder nodes are changed here. Unlike UpdateImage, this also sets image 0
                // on a collapsed folder that has no children.
                if (optionNode != null && optionNode.GetType().ToString() == NavigationPaneTreeView.FolderOptionNodeType)
                {
                    if (treeNode.IsExpanded)
                    {
                        treeNode.SelectedImageIndex = 1;
                        treeNode.ImageIndex = 1;
                    }
                    else
                    {
                        treeNode.SelectedImageIndex = 0;
                        treeNode.ImageIndex = 0;
                    }
                }
            }

            foreach (TreeNode tn in treeNode.Nodes)
            {  
                PrepareShowNodes(tn);
            }
        }

        /// <summary>
        /// Resets every folder image in the tree to match its current expanded state.
        /// </summary>
        public void CallPrepareShowNodes()
        {
            foreach (TreeNode tn in Nodes)
            {        
                NavigationPaneTreeView.PrepareShowNodes(tn);
            }
        }
    }

}
