using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using Callalor.DDP.BaseConfigLoader;
using Callalor.DDP.BaseUtils.CommandLineHelper;
using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.EngineeringDesktop;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.OptionDialogService;
using Callalor.DDP.Tests.DesktopFoundationLayer;
using Xunit;

namespace Callalor.DDP.Tests.EngineeringDesktop
{
	/// <summary>
	/// The Engineering Desktop started in process as its Main starts it (without splash), from the
	/// shipped configuration, under a temporary user folder. Each start runs in an application
	/// domain of its own, so that the desktop finds its files beside its assembly (there is no
	/// entry assembly there) and starts with fresh static state.
	/// </summary>
	[Collection("DFL user folder")]
	public class StartUpTests
	{
		[Fact]
		public void StartSequenceBuildsTheFrameFromTheShippedConfigurationAndShutsItDown()
		{
			using (new TemporaryUserFolder())
			{
				List<string> seen = Run(DesktopCheck.Managers);

				Assert.Equal(new[] { "managers", "loader RestoreLayout=True Maximized", "visible",
					"&File", "&View", "&Tools", "&Window", "&Help", "closed" }, seen);
			}
		}

		/// <summary>
		/// Also when the desktop is left in full screen, the normal bounds are kept.
		/// </summary>
		[Theory]
		[InlineData(DesktopCheck.SetFrameSettings)]
		[InlineData(DesktopCheck.SetFrameSettingsInFullScreen)]
		public void FrameSettingsWrittenAtShutdownAreRestoredAtTheNextStart(DesktopCheck setFrameSettings)
		{
			using (new TemporaryUserFolder())
			{
				List<string> written = Run(setFrameSettings);

				List<string> seen = Run(DesktopCheck.ReadFrameSettings);

				// What the frame got when it was set: a small screen may change the set bounds.
				Assert.Matches(@"^Normal \{X=-?\d+,Y=-?\d+,Width=\d+,Height=\d+\} SimpleMDI$", written[0]);
				Assert.Equal(written, seen);
			}
		}

		[Fact]
		public void BadCommandLineTickcountIsReportedAndTheDesktopStarts()
		{
			using (new TemporaryUserFolder())
			{
				List<string> seen = Run(DesktopCheck.BadTickcount, "-tickcount=NotHex");

				Assert.Equal(new[] { "reported: Arguments Error", "start tick = main tick", "argument removed", "closed" }, seen);
			}
		}

		[Fact]
		public void TheExternalSplashImageReplacesTheSplashPictureAndTheClosedSplashKeepsNoCallerWaiting()
		{
			string imageFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
			using (Bitmap bitmap = new Bitmap(40, 30))
			{
				bitmap.Save(imageFile, ImageFormat.Png);
			}
			ENGSplashScreen.SetImplementationType(typeof(ENGProgressSplashScreen));
			ENGSplashScreen.ShowSplashScreen(imageFile, false);
			Assert.True(ENGProgressSplashScreen.WaitUntilShown(30000), "the splash screen was not shown");
			ENGSplashScreen splash = ENGSplashScreen.GetInstance();
			Image picture;
			try
			{
				picture = (Image)splash.Invoke(new Func<Image>(() => splash.Controls["_imagePanel"].BackgroundImage));
			}
			finally
			{
				splash.CloseSplash();
				DateTime end = DateTime.Now.AddSeconds(30);
				while (ENGSplashScreen.GetInstance() != null && DateTime.Now < end)
				{
					Thread.Sleep(20);
				}
				File.Delete(imageFile);
			}

			Assert.NotNull(picture);
			Assert.Equal(new Size(40, 30), picture.Size);
			Thread adjust = new Thread(delegate() { splash.AdjustTopMost(true); });
			adjust.IsBackground = true;
			adjust.Start();
			Assert.True(adjust.Join(30000), "AdjustTopMost waits for the closed splash screen");
		}

		[Fact]
		public void ScreenTipSettingsOfTheOptionsPageDriveTheToolbarAfterASaveAndAtTheNextStart()
		{
			using (new TemporaryUserFolder())
			{
				List<string> first = Run(DesktopCheck.ScreenTips);
				List<string> second = Run(DesktopCheck.ScreenTips);

				Assert.Equal(new[] { "Switches full-screen mode on or off", "", "closed" }, first);
				string key = new KeysConverter().ConvertToString(Keys.Shift | Keys.Alt | Keys.Enter);
				Assert.Equal(new[] { "", "Switches full-screen mode on or off (" + key + ")", "closed" }, second);
			}
		}

		[Fact]
		public void AnErrorIsShownOnceTheSplashScreenHasClosed()
		{
			using (new TemporaryUserFolder())
			{
				List<string> seen = Run(DesktopCheck.ErrorWhileTheSplashShows);

				Assert.Equal(new[] { "dialog shown, splash closed", "closed" }, seen);
			}
		}

		#region helpers

		/// <summary>
		/// Starts the desktop in a new application domain and returns what the check saw.
		/// </summary>
		private static List<string> Run(DesktopCheck check, params string[] commandLine)
		{
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
			AppDomain domain = AppDomain.CreateDomain("ENG desktop " + check, null, setup);
			DesktopRunner runner = (DesktopRunner)domain.CreateInstanceAndUnwrap(typeof(DesktopRunner).Assembly.FullName, typeof(DesktopRunner).FullName);
			return new List<string>(runner.Run(check, commandLine));
		}

		#endregion
	}

	/// <summary>
	/// What the desktop run checks on its UI thread once the desktop has started.
	/// </summary>
	public enum DesktopCheck
	{
		Managers,
		SetFrameSettings,
		SetFrameSettingsInFullScreen,
		ReadFrameSettings,
		BadTickcount,
		ScreenTips,
		ErrorWhileTheSplashShows
	}

	/// <summary>
	/// Runs ENGFrameWindow.MainImplementation(false) in its application domain on an STA thread.
	/// When the desktop has started, the check runs on its UI thread and the frame is closed.
	/// </summary>
	public sealed class DesktopRunner : MarshalByRefObject
	{
		private readonly List<string> _seen = new List<string>();

		public string[] Run(DesktopCheck check, string[] commandLine)
		{
			FieldInfo instanceField = typeof(CommandLineHelper).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic);
			instanceField.SetValue(null, new CommandLineHelper(commandLine));
			Exception failure = null;
			MultiDesktopServiceInstancesManager.DesktopStarted += delegate(string desktopId)
			{
				ENGFrameWindow frame = FindFrame();
				try
				{
					Check(check, frame);
				}
				catch (Exception e)
				{
					failure = e;
				}
				frame.BeginInvoke(new MethodInvoker(frame.Close));
			};

			Thread thread = new Thread(delegate() { ENGFrameWindow.MainImplementation(false); });
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			DateTime end = DateTime.Now.AddSeconds(90);
			while (!thread.Join(100))
			{
				if (DateTime.Now > end)
				{
					throw new TimeoutException("The desktop did not end in time: " + string.Join(", ", _seen.ToArray()));
				}
				if (check == DesktopCheck.BadTickcount)
				{
					CloseMessageBox("Arguments Error");
				}
			}
			if (failure != null)
			{
				throw new InvalidOperationException(failure.ToString());
			}
			_seen.Add("closed");
			return _seen.ToArray();
		}

		private void Check(DesktopCheck check, ENGFrameWindow frame)
		{
			IDocumentWindowManager documentWindowManager = (IDocumentWindowManager)ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID);
			switch (check)
			{
				case DesktopCheck.Managers:
					if (frame.WindowManager != null && frame.DesktopLayoutManager != null && frame.CustomiseManager != null && frame.DefaultPerspective != null)
					{
						_seen.Add("managers");
					}
					ENGConfigurationFileLoader loader = (ENGConfigurationFileLoader)frame.ConfigurationFileLoader;
					_seen.Add("loader RestoreLayout=" + loader.RestoreLayout + " " + loader.DefaultMDIWindowState);
					if (frame.Visible)
					{
						_seen.Add("visible");
					}
					CollectMenuTexts(frame);
					break;
				case DesktopCheck.SetFrameSettings:
				case DesktopCheck.SetFrameSettingsInFullScreen:
					frame.WindowState = FormWindowState.Normal;
					frame.Bounds = new Rectangle(40, 30, 700, 500);
					documentWindowManager.MDIStyle = DocumentWindowMDIStyle.SimpleMDI;
					// What the frame got: a small screen may change the set bounds.
					_seen.Add(frame.WindowState + " " + frame.Bounds + " " + documentWindowManager.MDIStyle);
					frame.FullScreen = check == DesktopCheck.SetFrameSettingsInFullScreen;
					break;
				case DesktopCheck.ReadFrameSettings:
					_seen.Add(frame.WindowState + " " + frame.Bounds + " " + documentWindowManager.MDIStyle);
					break;
				case DesktopCheck.ScreenTips:
					// The Menus and Windows page switches the ScreenTips over and shows the keys.
					_seen.Add(FullScreenToolTip(frame));
					DFLLayoutControl page = new DFLLayoutControl();
					((IOptionControl)page).Load();
					CheckBox toolTips = (CheckBox)page.Controls.Find("showToolTips", true)[0];
					toolTips.Checked = !toolTips.Checked;
					((CheckBox)page.Controls.Find("showShortCutKeys", true)[0]).Checked = true;
					((IOptionControl)page).Save();
					page.Dispose();
					_seen.Add(FullScreenToolTip(frame));
					break;
				case DesktopCheck.BadTickcount:
					if (frame._ddpStartTickCount == frame._ddpMainTickCount)
					{
						_seen.Add("start tick = main tick");
					}
					if (!CommandLineHelper.GetInstance().ContainsCommandArg("tickcount", true))
					{
						_seen.Add("argument removed");
					}
					break;
				case DesktopCheck.ErrorWhileTheSplashShows:
					ENGSplashScreen.SetImplementationType(typeof(ENGProgressSplashScreen));
					ENGSplashScreen.ShowSplashScreen(string.Empty, false);
					ENGProgressSplashScreen.WaitUntilShown(60000);
					System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
					timer.Interval = 50;
					timer.Tick += delegate
					{
						Form dialog = FindForm(typeof(ExceptionDialog));
						if (dialog != null && dialog.Visible)
						{
							timer.Stop();
							_seen.Add("dialog shown, splash " + (ENGSplashScreen.GetInstance() == null ? "closed" : "open"));
							dialog.Close();
						}
					};
					timer.Start();
					ExceptionReport.DoReport(new InvalidOperationException("start-up error"));
					timer.Dispose();
					if (ENGSplashScreen.GetInstance() != null)
					{
						ENGSplashScreen.GetInstance().CloseSplash();
					}
					break;
			}
		}

		/// <summary>
		/// The open form of the given type on this thread, or null (other threads may change the
		/// list meanwhile: then null, and the caller looks again).
		/// </summary>
		private static Form FindForm(Type type)
		{
			try
			{
				foreach (Form form in Application.OpenForms)
				{
					if (type.IsInstanceOfType(form) && !form.InvokeRequired)
					{
						return form;
					}
				}
			}
			catch (InvalidOperationException)
			{
			}
			return null;
		}

		private static ENGFrameWindow FindFrame()
		{
			foreach (Form form in Application.OpenForms)
			{
				if (form is ENGFrameWindow && !form.InvokeRequired)
				{
					return (ENGFrameWindow)form;
				}
			}
			return null;
		}

		/// <summary>
		/// The tooltip the Full Screen entry of the toolbar shows: its tooltip text, or its text
		/// where it has none and shows its text (AutoToolTip).
		/// </summary>
		private static string FullScreenToolTip(Control control)
		{
			ToolStrip strip = control as ToolStrip;
			ToolStripItem item = (strip != null) ? strip.Items["ViewFullScreen"] : null;
			if (item != null)
			{
				return (item.AutoToolTip && item.ToolTipText == string.Empty) ? item.Text : item.ToolTipText;
			}
			foreach (Control child in control.Controls)
			{
				string toolTip = FullScreenToolTip(child);
				if (toolTip != null)
				{
					return toolTip;
				}
			}
			return null;
		}

		private void CollectMenuTexts(Control control)
		{
			MenuStrip menuStrip = control as MenuStrip;
			if (menuStrip != null)
			{
				foreach (ToolStripItem item in menuStrip.Items)
				{
					_seen.Add(item.Text);
				}
			}
			foreach (Control child in control.Controls)
			{
				CollectMenuTexts(child);
			}
		}

		/// <summary>
		/// Closes the message box of the given caption when it is open (polled from the test thread).
		/// </summary>
		private void CloseMessageBox(string caption)
		{
			try
			{
				foreach (Form form in Application.OpenForms)
				{
					if (form.Text == caption && form.IsHandleCreated && !form.IsDisposed && !_seen.Contains("reported: " + caption))
					{
						_seen.Add("reported: " + caption);
						form.BeginInvoke(new MethodInvoker(form.Close));
					}
				}
			}
			catch (InvalidOperationException)
			{
				// The UI thread changed the list meanwhile: look again at the next poll.
			}
		}
	}
}
