using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;

using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.GlobalObjects;
using Callalor.DDP.FoundationObjects.Localization;
using Callalor.DDP.FoundationObjects.Misc;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.OptionDialogService;
using Callalor.DDP.OptionDialogService.Exceptions;

namespace Callalor.DDP.OptionDialogManager
{
    /// <summary>
    /// The option dialog manager, a desktop application of the loading sequence. It registers
    /// itself as the option dialog service and shows the Options dialog, owned by the frame window,
    /// when the options action (OptionDialogManagerService.ActionGUID, the Tools > Options entry of
    /// the menu slot MenuEntrySlotGUID) is clicked. The tree of folders and pages is read anew for
    /// each dialog from the options XML (validated against its schema) and the node order file.
    /// </summary>
    public class OptionDialogManager : IOptionDialogManager, IDisposable
    {
        #region member data

        /// <summary>
        /// The options XML: the folders and pages, each with its assembly, control type, resource
        /// base, name and description tokens and an optional help provider.
        /// </summary>
        internal const string OptionsFile = "DDP.OptionsDialog.xml";
        /// <summary>
        /// The node order file: GUIDs in the order their nodes are shown; nodes it does not name
        /// follow in the order of the options XML. Without the file that order is kept.
        /// </summary>
        internal const string NodeOrderFile = "DDP.OptionsDialogNodeOrder.xml";
        /// <summary>
        /// The schema of the options XML, in the schema directory.
        /// </summary>
        internal const string SchemaFile = "DDP.OptionsDialog.xsd";

        private readonly CommandAction _optionsAction;
        private OptionDialogForm _dialog;
        private string _defaultPage = string.Empty;
        private bool _allowResize = true;
        private Size _minPageSize = Size.Empty;

        #endregion

        #region constructor

        /// <summary>
        /// Registers the service and connects the options action; without the action in the
        /// desktop configuration the dialog is only reached through the service.
        /// </summary>
        public OptionDialogManager()
        {
            ServiceManager.GetInstance().RegisterService(OptionDialogManagerService.GUID, this);
            // Desktop objects are registered under the normalized (upper case) GUID.
            _optionsAction = GlobalObjectManager.GetInstance().Get(GuidHelper.NormalizeGUID(OptionDialogManagerService.ActionGUID)) as CommandAction;
            if (_optionsAction != null)
            {
                _optionsAction.Click += new EventHandler(OptionsAction_Click);
            }
        }

        #endregion

        #region IOptionDialogManager

        /// <summary>
        /// Builds the option tree and shows the Options dialog modal to the frame window. While it
        /// is shown, a change of the UI culture translates the dialog and its pages.
        /// </summary>
        public void ShowDialog()
        {
            List<OptionFolder> topNodes = LoadOptionTree();

            IDesktopFrameManager frameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
            IWin32Window owner = (frameManager != null) ? Control.FromHandle(frameManager.Hwnd) : null;

            using (OptionDialogForm dialog = new OptionDialogForm())
            {
                dialog.AllowResize = _allowResize;
                dialog.MinPageSize = _minPageSize;
                dialog.Initialize(topNodes);
                dialog.SetDefaultPage(_defaultPage);
                dialog.PrepareShowDialog();

                _dialog = dialog;
                GlobalResourceManager.GetInstance().UICultureChanged += new UICultureChangedHandler(UICultureChanged);
                try
                {
                    dialog.ShowDialog(owner);
                }
                finally
                {
                    GlobalResourceManager.GetInstance().UICultureChanged -= new UICultureChangedHandler(UICultureChanged);
                    _dialog = null;
                }
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Disconnects the options action when the desktop application is unloaded.
        /// </summary>
        public void Dispose()
        {
            if (_optionsAction != null)
            {
                _optionsAction.Click -= new EventHandler(OptionsAction_Click);
            }
        }

        #endregion

        #region option tree

        /// <summary>
        /// Reads the options XML into initialized top-level folders, in node order, with their
        /// names and descriptions set for the current UI culture. The root element's DefaultPage,
        /// AllowResize and MinPageWidth/MinPageHeight are kept for the dialog.
        /// </summary>
        internal List<OptionFolder> LoadOptionTree()
        {
            IConfigurationFileManager configFileMan = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
            string optionsFile = (configFileMan != null) ? configFileMan.GetConfigurationFile(OptionsFile) : null;
            if (optionsFile == null)
            {
                throw new OptionsDialogXmlFileException("The file " + OptionsFile + " was not found.");
            }

            XmlElement root = LoadValidated(optionsFile, Path.Combine(configFileMan.SchemaDirectoryPath, SchemaFile)).DocumentElement;
            _defaultPage = root.GetAttribute("DefaultPage");
            _allowResize = root.GetAttribute("AllowResize") != "false";
            _minPageSize = new Size(ReadInt(root, "MinPageWidth"), ReadInt(root, "MinPageHeight"));

            List<OptionFolder> topNodes = new List<OptionFolder>();
            foreach (XmlElement element in root.SelectNodes("OptionFolder"))
            {
                topNodes.Add((OptionFolder)CreateNode(element));
            }

            List<string> nodeOrder = ReadNodeOrder(configFileMan.GetConfigurationFile(NodeOrderFile));
            topNodes = SortNodes(topNodes, nodeOrder);

            // Names are null until the first language change, and the tree copies them.
            foreach (OptionFolder folder in topNodes)
            {
                folder.DoLanguageChange();
            }
            return topNodes;
        }

        private static XmlDocument LoadValidated(string optionsFile, string schemaFile)
        {
            if (!File.Exists(schemaFile))
            {
                throw new OptionsDialogSchemaNotFoundException(schemaFile);
            }
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            try
            {
                settings.Schemas.Add(null, schemaFile);
            }
            catch (Exception e)
            {
                throw new OptionsDialogSchemaNotFoundException(schemaFile, e);
            }

            XmlDocument document = new XmlDocument();
            try
            {
                using (XmlReader reader = XmlReader.Create(optionsFile, settings))
                {
                    document.Load(reader);
                }
            }
            catch (XmlSchemaValidationException e)
            {
                throw new OptionDialogXMLValidationException(e);
            }
            catch (Exception e)
            {
                throw new OptionsDialogXmlFileException(optionsFile, e);
            }
            return document;
        }

        /// <summary>
        /// An OptionFolder element gives a folder of the nodes it holds, an OptionPage element a
        /// page; a HelpProvider child gives the node its help provider.
        /// </summary>
        private static OptionNode CreateNode(XmlElement element)
        {
            OptionNode node;
            if (element.Name == "OptionFolder")
            {
                OptionFolder folder = new OptionFolder();
                foreach (XmlNode child in element.ChildNodes)
                {
                    XmlElement childElement = child as XmlElement;
                    if (childElement != null && childElement.Name != "HelpProvider")
                    {
                        folder.OptionList.Add(CreateNode(childElement));
                    }
                }
                node = folder;
            }
            else
            {
                node = new OptionPage();
                node.ControlName = element.GetAttribute("ControlName");
            }
            node.Guid = element.GetAttribute("GUID");
            node.Assembly = element.GetAttribute("Assembly");
            node.ResourceBaseName = element.GetAttribute("ResourceBaseName");
            node.NameToken = element.GetAttribute("NameToken");
            node.DescriptionToken = element.GetAttribute("DescriptionToken");

            XmlElement help = element["HelpProvider"];
            if (help != null)
            {
                HelpProvider helpProvider = new HelpProvider();
                helpProvider.Assemblyname = help.GetAttribute("Assembly");
                helpProvider.Typename = help.GetAttribute("Type");
                helpProvider.Tag = help.GetAttribute("Tag");
                helpProvider.Node = node;
                node.HelpProvider = helpProvider;
            }
            node.Initialize();
            return node;
        }

        private static List<string> ReadNodeOrder(string nodeOrderFile)
        {
            List<string> nodeOrder = new List<string>();
            if (nodeOrderFile == null)
            {
                return nodeOrder;
            }
            try
            {
                XmlDocument document = new XmlDocument();
                document.Load(nodeOrderFile);
                foreach (XmlElement element in document.SelectNodes("/OptionsDialogNodeOrder/Node"))
                {
                    nodeOrder.Add(GuidHelper.NormalizeGUID(element.GetAttribute("GUID")));
                }
            }
            catch (Exception e)
            {
                throw new OptionsDialogNodeOrderFileException(nodeOrderFile, e);
            }
            return nodeOrder;
        }

        /// <summary>
        /// Orders the nodes of every level by their place in the node order file; unnamed nodes
        /// keep their order after the named ones.
        /// </summary>
        private static List<T> SortNodes<T>(List<T> nodes, List<string> nodeOrder) where T : OptionNode
        {
            foreach (T node in nodes)
            {
                OptionFolder folder = node as OptionFolder;
                if (folder != null)
                {
                    List<OptionNode> sorted = SortNodes(new List<OptionNode>(folder.OptionList), nodeOrder);
                    folder.OptionList.Clear();
                    folder.OptionList.AddRange(sorted);
                }
            }
            List<T> sortedNodes = new List<T>();
            foreach (string guid in nodeOrder)
            {
                foreach (T node in nodes)
                {
                    if (!sortedNodes.Contains(node) && GuidHelper.NormalizeGUID(((IOptionNode)node).GetGUID()) == guid)
                    {
                        sortedNodes.Add(node);
                    }
                }
            }
            foreach (T node in nodes)
            {
                if (!sortedNodes.Contains(node))
                {
                    sortedNodes.Add(node);
                }
            }
            return sortedNodes;
        }

        private static int ReadInt(XmlElement element, string name)
        {
            int value;
            return int.TryParse(element.GetAttribute(name), out value) ? value : 0;
        }

        #endregion

        #region event handlers

        private void OptionsAction_Click(object sender, EventArgs e)
        {
            try
            {
                ShowDialog();
            }
            catch (Exception ex)
            {
                ExceptionReport.DoReport(ex);
            }
        }

        private void UICultureChanged(object sender, UICultureChangedEventArgs args)
        {
            if (_dialog != null)
            {
                _dialog.ReInitializeComponent();
            }
        }

        #endregion
    }
}
