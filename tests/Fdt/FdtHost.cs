using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using OEMFDTContainer.Controls;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using Xunit;

namespace OEMFDTContainer.Tests
{
    /// <summary>
    /// The FDT tests drive forms and modal dialogs; they run alone, one after the other.
    /// </summary>
    [CollectionDefinition("Fdt", DisableParallelization = true)]
    public class FdtCollection
    {
    }

    /// <summary>
    /// The example's arrangement: a ProjectViewDialog on a stand-in project of the stand-in
    /// runtime, shown, with the host environment offering a HART serial port (or the one given).
    /// </summary>
    internal sealed class FdtHost : IDisposable
    {
        internal const string MenuTemplate =
            "<Main><StandardFunctionNames><Data appID=\"fdtOfflineParameterize\" caption=\"Parameter (offline)...\" help=\"\" /></StandardFunctionNames>" +
            "<MenuTemplate><StandardMenu appID=\"fdtOfflineParameterize\" /><Separator appID=\"s1\" />" +
            "<SubMenu appID=\"more\" caption=\"Device functions\" tooltip=\"\"><DTMFunctions /></SubMenu></MenuTemplate></Main>";

        private readonly string m_projectFile;

        public FdtHost(string projectXml = null, bool useExtendedWindows = true, IEnvironment environment = null)
        {
            m_projectFile = Path.Combine(Path.GetTempPath(), "fdt-test-" + Guid.NewGuid().ToString("N") + ".xml");
            if (projectXml != null)
                File.WriteAllText(m_projectFile, projectXml);
            Runtime = new RuntimeFrame();
            Dialog = new ProjectViewDialog(environment ?? new HostEnvironment(), useExtendedWindows);
            Project = Runtime.OpenProject(m_projectFile, Dialog, DataAccessModeEnum.ReadWrite);
            Dialog.OpenProject(new FDTValidator(), Project, Runtime, "Test", MenuTemplate);
            Dialog.Show();
            Network = (NetworkViewControl)Dialog.NetworkViewControl;
            Tree = (TreeView)Network.Controls[0];
            Pump();
        }

        public RuntimeFrame Runtime { get; private set; }
        public ProjectViewDialog Dialog { get; private set; }
        public IFrameProject Project { get; private set; }
        public NetworkViewControl Network { get; private set; }
        public TreeView Tree { get; private set; }

        public string ProjectFile
        {
            get { return m_projectFile; }
        }

        /// <summary>A project: DP master, gateway on its channel 2, pressure transmitter on slot 1.</summary>
        public const string ThreeLevels =
            "<FdtProject><DTM ID=\"DTM1\" ProgID=\"ExampleFdt.BusMasterDtm\" DeviceType=\"DP Master Card\" TAG=\"M1\" />" +
            "<DTM ID=\"DTM2\" ProgID=\"SampleControls.RemoteIoDtm\" DeviceType=\"Remote IO Gateway\" TAG=\"G1\" Parent=\"DTM1\" Channel=\"Channel 2\" />" +
            "<DTM ID=\"DTM3\" ProgID=\"DemoInstruments.FieldDtm\" DeviceType=\"Pressure Transmitter\" TAG=\"PT1\" Parent=\"DTM2\" Channel=\"Slot 1\" /></FdtProject>";

        /// <summary>The tree node whose label starts with the text.</summary>
        public TreeNode Node(string labelStart)
        {
            TreeNode found = Find(Tree.Nodes, labelStart);
            Assert.True(found != null, "no node " + labelStart);
            return found;
        }

        public TreeNode Find(string labelStart)
        {
            return Find(Tree.Nodes, labelStart);
        }

        private static TreeNode Find(TreeNodeCollection nodes, string labelStart)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Text.StartsWith(labelStart, StringComparison.Ordinal))
                    return node;
                TreeNode child = Find(node.Nodes, labelStart);
                if (child != null)
                    return child;
            }
            return null;
        }

        /// <summary>Selects the node and returns the context menu the control gives it.</summary>
        public ContextMenu MenuOf(TreeNode node)
        {
            Tree.SelectedNode = node;
            Pump();
            return Tree.ContextMenu;
        }

        public static MenuItem Item(Menu menu, string text)
        {
            foreach (MenuItem item in menu.MenuItems)
                if (item.Text.Replace("&", string.Empty) == text)
                    return item;
            throw new KeyNotFoundException("no menu item " + text);
        }

        /// <summary>Raises the tree's drag-drop as a drop of the data on the node would.</summary>
        public void Drop(object data, TreeNode target, bool control)
        {
            System.Drawing.Point point = Tree.PointToScreen(new System.Drawing.Point(target.Bounds.X + 2, target.Bounds.Y + 2));
            DragEventArgs args = new DragEventArgs(new DataObject(data), control ? 8 : 0, point.X, point.Y, DragDropEffects.All, DragDropEffects.Move);
            typeof(Control).GetMethod("OnDragDrop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Tree, new object[] { args });
            Pump();
        }

        public static void Pump()
        {
            for (int i = 0; i < 5; i++)
                Application.DoEvents();
        }

        /// <summary>Processes window messages until the condition holds or the time is up; whether it holds.</summary>
        public static bool PumpUntil(Func<bool> condition, int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return condition();
        }

        public void Dispose()
        {
            Project.DisposeRequest(true);
            Dialog.Close();
            Dialog.Dispose();
            List<Form> open = new List<Form>();
            foreach (Form form in Application.OpenForms)
                open.Add(form);
            foreach (Form form in open)
                form.Dispose();
            if (File.Exists(m_projectFile))
                File.Delete(m_projectFile);
        }
    }

    /// <summary>
    /// Answers the next modal form of a type (by type name) while a test waits in ShowDialog.
    /// </summary>
    internal sealed class ModalAnswer : IDisposable
    {
        private readonly Timer m_timer = new Timer();
        private readonly string m_typeName;
        private readonly Action<Form> m_answer;
        private readonly List<Form> m_answered = new List<Form>();

        public ModalAnswer(string typeName, Action<Form> answer)
        {
            m_typeName = typeName;
            m_answer = answer;
            m_timer.Interval = 50;
            m_timer.Tick += Tick;
            m_timer.Start();
        }

        /// <summary>The text of the last form answered.</summary>
        public string SeenText { get; private set; }
        public int Count { get; private set; }

        private void Tick(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms)
            {
                if (form.GetType().Name == m_typeName && form.Visible && form.Modal)
                {
                    // A form the answer did not close is cancelled, so a test fails instead of hanging.
                    if (m_answered.Contains(form))
                    {
                        form.DialogResult = DialogResult.Cancel;
                        return;
                    }
                    m_answered.Add(form);
                    SeenText = TextOf(form);
                    Count++;
                    m_answer(form);
                    return;
                }
            }
        }

        private static string TextOf(Control control)
        {
            string text = control.Text;
            // Mono's message box draws its text itself; it keeps it in a field.
            foreach (System.Reflection.FieldInfo field in control.GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly))
                if (field.FieldType == typeof(string))
                    text += "\n" + field.GetValue(control);
            ListView list = control as ListView;
            if (list != null)
                foreach (ListViewItem item in list.Items)
                    text += "\n" + item.Text;
            foreach (Control child in control.Controls)
                text += "\n" + TextOf(child);
            return text;
        }

        /// <summary>Picks the list row starting with the text and clicks the named button.</summary>
        public static Action<Form> Pick(string listName, string row, string button)
        {
            return delegate(Form form)
            {
                ListView list = (ListView)form.Controls.Find(listName, true)[0];
                foreach (ListViewItem item in list.Items)
                    item.Selected = item.Text.StartsWith(row, StringComparison.Ordinal);
                Click(button)(form);
            };
        }

        public static Action<Form> Click(string button)
        {
            return delegate(Form form) { ((Button)form.Controls.Find(button, true)[0]).PerformClick(); };
        }

        public static Action<Form> Result(DialogResult result)
        {
            return delegate(Form form) { form.DialogResult = result; };
        }

        public void Dispose()
        {
            m_timer.Stop();
            m_timer.Dispose();
        }
    }

    /// <summary>
    /// The host's environment, as the example has it: a serial port offering HART.
    /// </summary>
    internal sealed class HostEnvironment : IEnvironment
    {
        private readonly EnvironmentCommChannels m_channels = new EnvironmentCommChannels();

        public HostEnvironment()
        {
            m_channels.AddChannel("Serial port", "HART");
        }

        public IDBAdapter Database { get { return null; } }
        public IEnvironmentGui EnvironmentGui { get { return null; } }
        public IEnvironmentCommChannels EnvironmentCommChannels { get { return m_channels; } }
        public IMultiUserEnvironment MultiUserEnvironment { get { return null; } }
        public IDTMCallbackInterceptor CallbackInterceptor { get { return null; } }
    }
}
