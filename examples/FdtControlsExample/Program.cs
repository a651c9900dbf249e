/*
 * Starts the example host: it reads the arguments, creates one runtime frame, opens the project
 * file in the project view, then shows two windows owned by that view. One is the DTM catalogue
 * form and the other is a query-tree catalogue over a read-only DTM catalogue. HostEnvironment
 * gives the project view a single serial HART channel. The application lives as long as the
 * project view.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using OEMFDTContainer.Controls;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;

namespace FdtControlsExample
{
    /// <summary>
    /// Opens a project of the FDT runtime in the project view, with the DTM catalogue form and the
    /// query-tree catalogue beside it. Arguments: [project file] [--activex] (DTM windows through
    /// the ActiveX host instead of the user-control host).
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            string projectFile = "FdtExampleProject.xml";
            bool useExtendedWindows = true;
            // Every argument other than --activex replaces the project file, so the last one wins:
            // "a.xml --activex b.xml" opens b.xml through the ActiveX host.
            foreach (string arg in args)
            {
                if (arg == "--activex")
                    useExtendedWindows = false;
                else
                    projectFile = arg;
            }

            RuntimeFrame runtime = new RuntimeFrame();
            // The menu template is read from the program's own folder, while a relative project
            // file is resolved against the current directory.
            string menuTemplate = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MenuTemplate.xml"));

            ProjectViewDialog projectView = new ProjectViewDialog(new HostEnvironment(), useExtendedWindows);
            projectView.StartPosition = FormStartPosition.Manual;
            projectView.Location = new Point(0, 0);
            // projectView must exist before this call because the runtime takes it when opening
            // the project. The returned project then goes back to projectView.OpenProject, named
            // by the file name without its extension, e.g. "FdtExampleProject".
            IFrameProject project = runtime.OpenProject(Path.GetFullPath(projectFile), projectView, DataAccessModeEnum.ReadWrite);
            projectView.OpenProject(new FDTValidator(), project, runtime, Path.GetFileNameWithoutExtension(projectFile), menuTemplate);

            DTMCatalogForm catalogForm = new DTMCatalogForm(runtime, DataAccessModeEnum.ReadWrite, CultureInfo.CurrentUICulture, null);
            catalogForm.StartPosition = FormStartPosition.Manual;
            catalogForm.Location = new Point(490, 0);
            catalogForm.Size = new Size(620, 420);
            // Shown as a window owned by the project view, so it stays above that view and closes
            // with it.
            catalogForm.Show(projectView);

            Form queryTreeForm = new Form();
            queryTreeForm.Text = "Device Catalogue";
            queryTreeForm.StartPosition = FormStartPosition.Manual;
            // Placed 10 pixels below the catalogue form, which reaches down to y 420.
            queryTreeForm.Location = new Point(490, 430);
            queryTreeForm.Size = new Size(620, 330);
            QueryTreeCatalogueCtrl queryTree = new QueryTreeCatalogueCtrl();
            queryTree.Dock = DockStyle.Fill;
            queryTreeForm.Controls.Add(queryTree);
            IDTMCatalogueControl catalogue = queryTree;
            IDTMCatalog dtmCatalog = runtime.GetDTMCatalog(DataAccessModeEnum.ReadOnly, null);
            catalogue.SetDtmCatalogue(dtmCatalog);
            catalogue.Initialise();
            // The read-only catalogue is disposed only when its own form closes.
            queryTreeForm.FormClosed += delegate { dtmCatalog.Dispose(); };
            queryTreeForm.Show(projectView);

            // The message loop ends when the project view closes.
            Application.Run(projectView);
        }
    }

    /// <summary>
    /// The host's own environment: a serial port offering HART, no database.
    /// </summary>
    internal class HostEnvironment : IEnvironment
    {
        private readonly EnvironmentCommChannels m_commChannels = new EnvironmentCommChannels();

        public HostEnvironment()
        {
            // The only channel offered; this host has no database and no environment GUI.
            m_commChannels.AddChannel("Serial port", "HART");
        }

        public IDBAdapter Database { get { return null; } }
        public IEnvironmentGui EnvironmentGui { get { return null; } }
        public IEnvironmentCommChannels EnvironmentCommChannels { get { return m_commChannels; } }
    }
}
