using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using Callalor.DDP.BaseUtils.CommandLineHelper;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.EngineeringDesktop;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.Tests.DesktopFoundationLayer;
using Xunit;

namespace Callalor.DDP.Tests.EngineeringDesktop
{
	/// <summary>
	/// The Engineering Desktop started in process as its Main starts it (without splash), from the
	/// shipped configuration, under a temporary user folder.
	/// </summary>
	[Collection("DFL user folder")]
	public class StartUpTests
	{
		[Fact]
		public void StartSequenceBuildsTheFrameFromTheShippedConfigurationAndShutsItDown()
		{
			using (new TemporaryUserFolder())
			{
				List<string> menuTexts = new List<string>();
				RunDesktop(delegate(ENGFrameWindow frame)
				{
					Assert.NotNull(frame.WindowManager);
					Assert.NotNull(frame.DesktopLayoutManager);
					Assert.NotNull(frame.CustomiseManager);
					Assert.NotNull(frame.DefaultPerspective);
					ENGConfigurationFileLoader loader = Assert.IsType<ENGConfigurationFileLoader>(frame.ConfigurationFileLoader);
					Assert.True(loader.RestoreLayout);
					Assert.Equal(FormWindowState.Maximized, loader.DefaultMDIWindowState);
					Assert.True(frame.Visible);
					CollectMenuTexts(frame, menuTexts);
				}, null);

				Assert.Equal(new[] { "&File", "&View", "&Tools", "&Window", "&Help" }, menuTexts);
			}
		}

		[Fact]
		public void FrameSettingsWrittenAtShutdownAreRestoredAtTheNextStart()
		{
			using (new TemporaryUserFolder())
			{
				Rectangle bounds = new Rectangle(40, 30, 700, 500);
				RunDesktop(delegate(ENGFrameWindow frame)
				{
					frame.WindowState = FormWindowState.Normal;
					frame.Bounds = bounds;
					DocumentWindowManager(frame).MDIStyle = DocumentWindowMDIStyle.SimpleMDI;
				}, null);

				RunDesktop(delegate(ENGFrameWindow frame)
				{
					Assert.Equal(FormWindowState.Normal, frame.WindowState);
					Assert.Equal(bounds, frame.Bounds);
					Assert.Equal(DocumentWindowMDIStyle.SimpleMDI, DocumentWindowManager(frame).MDIStyle);
				}, null);
			}
		}

		[Fact]
		public void BadCommandLineTickcountIsReportedAndTheDesktopStarts()
		{
			FieldInfo instanceField = typeof(CommandLineHelper).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic);
			object previousInstance = instanceField.GetValue(null);
			instanceField.SetValue(null, new CommandLineHelper(new string[] { "-tickcount=NotHex" }));
			try
			{
				using (new TemporaryUserFolder())
				{
					bool reported = false;
					RunDesktop(delegate(ENGFrameWindow frame)
					{
						Assert.Equal(frame._ddpMainTickCount, frame._ddpStartTickCount);
						Assert.False(CommandLineHelper.GetInstance().ContainsCommandArg("tickcount", true));
					}, delegate
					{
						// The message box comes before the frame is shown: close it.
						Form messageBox = FindOpenForm("Arguments Error");
						if (messageBox != null)
						{
							reported = true;
							messageBox.BeginInvoke(new MethodInvoker(messageBox.Close));
						}
					});
					Assert.True(reported);
				}
			}
			finally
			{
				instanceField.SetValue(null, previousInstance);
			}
		}

		#region helpers

		/// <summary>
		/// Runs ENGFrameWindow.MainImplementation(false) on an STA thread. When the desktop has
		/// started, <paramref name="started"/> runs on its UI thread and the frame is closed;
		/// <paramref name="poll"/> runs every 100 ms on the test thread meanwhile.
		/// </summary>
		private static void RunDesktop(Action<ENGFrameWindow> started, ThreadStart poll)
		{
			Exception failure = null;
			bool ran = false;
			MultiDesktopServiceInstancesManager.DesktopStartMethod onStarted = delegate(string desktopId)
			{
				ENGFrameWindow frame = null;
				foreach (Form form in Application.OpenForms)
				{
					if (form is ENGFrameWindow && !form.InvokeRequired)
					{
						frame = (ENGFrameWindow)form;
					}
				}
				try
				{
					started(frame);
					ran = true;
				}
				catch (Exception e)
				{
					failure = e;
				}
				frame.BeginInvoke(new MethodInvoker(frame.Close));
			};
			MultiDesktopServiceInstancesManager.DesktopStarted += onStarted;
			try
			{
				Thread thread = new Thread(delegate() { ENGFrameWindow.MainImplementation(false); });
				thread.SetApartmentState(ApartmentState.STA);
				thread.IsBackground = true;
				thread.Start();
				DateTime end = DateTime.Now.AddSeconds(120);
				while (!thread.Join(100))
				{
					Assert.True(DateTime.Now < end, "The desktop did not end in time.");
					if (poll != null)
					{
						poll();
					}
				}
			}
			finally
			{
				MultiDesktopServiceInstancesManager.DesktopStarted -= onStarted;
			}
			if (failure != null)
			{
				throw new Exception("Check at start-up failed", failure);
			}
			Assert.True(ran, "The desktop did not start.");
		}

		private static IDocumentWindowManager DocumentWindowManager(ENGFrameWindow frame)
		{
			return (IDocumentWindowManager)ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID);
		}

		private static void CollectMenuTexts(Control control, List<string> texts)
		{
			MenuStrip menuStrip = control as MenuStrip;
			if (menuStrip != null)
			{
				foreach (ToolStripItem item in menuStrip.Items)
				{
					texts.Add(item.Text);
				}
			}
			foreach (Control child in control.Controls)
			{
				CollectMenuTexts(child, texts);
			}
		}

		private static Form FindOpenForm(string text)
		{
			try
			{
				foreach (Form form in Application.OpenForms)
				{
					if (form.Text == text && form.IsHandleCreated && !form.IsDisposed)
					{
						return form;
					}
				}
			}
			catch (InvalidOperationException)
			{
				// The UI thread changed the list meanwhile: look again at the next poll.
			}
			return null;
		}

		#endregion
	}
}
