using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;

using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.Tests.AboutBox
{
    /// <summary>
    /// A desktop of its own for one test: the configuration file manager (configuration and user
    /// folders in a temp folder; program and schema folder = the test's output folder with the
    /// exe, Stubs.dll and the schemas) and the desktop frame manager of an ENG desktop.
    /// </summary>
    internal sealed class AboutBoxEnvironment : IDisposable
    {
        private readonly string _childThreadId;

        public AboutBoxEnvironment()
        {
            Root = Path.Combine(Path.GetTempPath(), "AboutBoxTests_" + Guid.NewGuid().ToString("N"));
            ConfigDir = Directory.CreateDirectory(Path.Combine(Root, "config")).FullName;
            UserDir = Directory.CreateDirectory(Path.Combine(Root, "user")).FullName;
            BinPath = AppDomain.CurrentDomain.BaseDirectory;
            ExePath = typeof(Callalor.DDP.AboutBoxManager.AboutBoxManager).Assembly.Location;
            StubsPath = typeof(System.Management.ManagementScope).Assembly.Location;

            _childThreadId = "AboutBoxTests_" + Guid.NewGuid().ToString("N") + "#1";
            MultiDesktopServiceInstancesManager.AttachChildThreadId(_childThreadId);
            ServiceManager services = ServiceManager.GetInstance();
            services.RegisterService(ConfigurationFileManagerService.GUID, InterfaceFake.Create(typeof(IConfigurationFileManager), new Dictionary<string, object>
            {
                { "SchemaDirectoryPath", BinPath },
                { "BinPath", BinPath },
                { "ConfigDirectoryPath", ConfigDir },
                { "UserDirectoryPath", UserDir },
                { "CheckAndCreateValidDirectory", (Action<string>)(path => Directory.CreateDirectory(path)) },
            }));
            services.RegisterService(DesktopFrameManagerService.GUID, InterfaceFake.Create(typeof(IDesktopFrameManager), new Dictionary<string, object>
            {
                { "Id", DesktopImplementationId.ENG },
            }));
        }

        public string Root { get; private set; }
        public string ConfigDir { get; private set; }
        public string UserDir { get; private set; }
        public string BinPath { get; private set; }
        public string ExePath { get; private set; }
        public string StubsPath { get; private set; }

        /// <summary>
        /// Writes a file into the configuration folder and returns its path.
        /// </summary>
        public string WriteConfig(string name, string content)
        {
            string path = Path.Combine(ConfigDir, name);
            File.WriteAllText(path, content);
            return path;
        }

        /// <summary>
        /// An about XML of main component and components (assembly, advanced, type, file list).
        /// </summary>
        public static string AboutXml(string mainAssembly, params string[][] components)
        {
            string xml = "<DDP><AboutBoxInfo>";
            if (mainAssembly != null)
            {
                xml += "<MainComponent assembly=\"" + mainAssembly + "\" />";
            }
            xml += "<Components>";
            foreach (string[] c in components)
            {
                xml += "<Component assembly=\"" + c[0] + "\"" + (c.Length > 1 && c[1] != null ? " advanced=\"" + c[1] + "\"" : "")
                    + (c.Length > 2 && c[2] != null ? " type=\"" + c[2] + "\"" : "") + ">";
                if (c.Length > 3)
                {
                    xml += "<AssociatedFiles><FileList location=\"" + c[3] + "\" /></AssociatedFiles>";
                }
                xml += "</Component>";
            }
            return xml + "</Components></AboutBoxInfo></DDP>";
        }

        /// <summary>
        /// Runs start while a timer looks for a modal form of the given kind; onDialog gets it and
        /// closes it. Other forms still open at the end are closed.
        /// </summary>
        public static void WhileModal(Func<Form, bool> match, Action<Form> onDialog, Action start)
        {
            bool handled = false;
            DateTime until = DateTime.Now.AddSeconds(60);
            using (Timer timer = new Timer())
            {
                timer.Interval = 100;
                timer.Tick += delegate
                {
                    foreach (Form form in new List<Form>(EnumerateOpenForms()))
                    {
                        if (!handled && match(form) && form.Visible)
                        {
                            handled = true;
                            onDialog(form);
                        }
                    }
                    if (DateTime.Now > until)
                    {
                        foreach (Form form in new List<Form>(EnumerateOpenForms()))
                        {
                            if (form.Modal)
                            {
                                form.Close();
                            }
                        }
                    }
                };
                timer.Start();
                start();
            }
        }

        /// <summary>
        /// The text of a message box (Mono's message box form keeps it in msgbox_text).
        /// </summary>
        public static string MessageBoxText(Form form)
        {
            FieldInfo field = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return (field != null ? field.GetValue(form) as string : null) ?? form.Text;
        }

        public static bool IsMessageBox(Form form)
        {
            return form.GetType().Name == "MessageBoxForm";
        }

        private static IEnumerable<Form> EnumerateOpenForms()
        {
            foreach (Form form in Application.OpenForms)
            {
                yield return form;
            }
        }

        public void Dispose()
        {
            MultiDesktopServiceInstancesManager.DetachChildThreadId(_childThreadId);
            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }
    }

    /// <summary>
    /// An object for an interface whose members answer from a table: properties by name, methods
    /// by a delegate; a property of interface type not in the table answers with another such
    /// object over the same table.
    /// </summary>
    internal sealed class InterfaceFake : RealProxy
    {
        private readonly Dictionary<string, object> _values;

        private InterfaceFake(Type type, Dictionary<string, object> values) : base(type)
        {
            _values = values;
        }

        public static object Create(Type type, Dictionary<string, object> values)
        {
            return new InterfaceFake(type, values).GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            MethodInfo method = (MethodInfo)call.MethodBase;
            string name = method.Name.StartsWith("get_") ? method.Name.Substring(4) : method.Name;
            object value;
            if (_values.TryGetValue(name, out value))
            {
                Delegate function = value as Delegate;
                if (function != null)
                {
                    value = function.DynamicInvoke(call.Args);
                }
            }
            else if (method.ReturnType.IsInterface)
            {
                value = Create(method.ReturnType, _values);
            }
            else if (method.ReturnType.IsValueType && method.ReturnType != typeof(void))
            {
                value = Activator.CreateInstance(method.ReturnType);
            }
            return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
        }
    }
}
