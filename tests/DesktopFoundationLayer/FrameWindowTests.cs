/*
 * Runs a real frame window on its own thread to test start-up and shut-down, key strokes passed to
 * its keyboard hook, the focus hook, and enabling from another thread. TestFrame builds its
 * managers in StartUpSequence, shows itself, then plays the test's steps one per timer tick and
 * closes itself once they are done. Run hosts it with Application.Run inside a TemporaryUserFolder
 * and hands back its log. Steps record what they see into the log or into variables of the test,
 * and the assertions run only after the frame's thread has ended.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.BarInterface;
using Callalor.DDP.BaseUtils.NativeImplementation;
using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.FocusHook;
using Callalor.DDP.DesktopFoundationLayer.FrameWindow;
using Callalor.DDP.DesktopFoundationLayer.KeyStrokeManager;
using Callalor.DDP.DesktopFoundationLayer.ThreadSafeEventManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Factory;
using Xunit;

namespace Callalor.DDP.Tests.DesktopFoundationLayer
{
	/// <summary>
	/// A frame with the managers the tests need, built in its start-up sequence. Each step runs on
	/// a timer tick of the running frame; the frame closes after the last one.
	/// </summary>
	internal class TestFrame : DFLFrameWindow
	{
		/// <summary>
		/// Stands in for the bar manager so the frame needs no toolbars or menus: every query
		/// answers false or null and every command does nothing.
		/// </summary>
		private sealed class NoBars : IBarGUIManager
		{
			public bool IsCustomizedForm(Form form) { return false; }
			public bool IsPopupMenuActive { get { return false; } }
			public void CreateBars(DesktopObject container) { }
			public void CreateBar(ActionGroup actionGroup) { }
			public void RemoveBar(ActionGroup actionGroup) { }
			public ContextMenuStrip CreateContextMenu(ActionGroup actionGroup) { return null; }
			public void RefreshDockSites() { }
			public void HideAllToolbars() { }
			public void ShowAllToolbars() { }
		}

		/// <summary>
		/// Filled on the frame's thread and read by the test only after that thread has ended.
		/// </summary>
		public readonly List<string> Log = new List<string>();
		public readonly TextBox Left = new TextBox();
		public readonly TextBox Right = new TextBox();
		public readonly Panel LeftPanel = new Panel();
		public readonly Panel RightPanel = new Panel();
		/// <summary>
		/// Read by CanDocumentsClose; a step sets it to false to make the frame refuse to close.
		/// </summary>
		public bool DocumentsMayClose = true;
		private readonly Action<TestFrame>[] _steps;
		/// <summary>
		/// Index of the current tick; it is raised on every tick, whether a step ran, a step failed
		/// or the frame was told to close.
		/// </summary>
		private int _step;

		public TestFrame(params Action<TestFrame>[] steps)
		{
			_steps = steps;
			_barManager = new NoBars();
			desktopFrameManager = new DFLDesktopFrameManager(this);
			// Each panel holds one text box, so focus can move between two separate windows that
			// the focus hook observes.
			LeftPanel.Dock = DockStyle.Left;
			LeftPanel.Controls.Add(Left);
			RightPanel.Dock = DockStyle.Right;
			RightPanel.Controls.Add(Right);
			Controls.Add(LeftPanel);
			Controls.Add(RightPanel);
		}

		public DFLKeyStrokeManager KeyStrokeManager
		{
			get { return keyStrokeManager; }
		}

		public DFLKeyboardHookAccess Keyboard
		{
			// Makes a new wrapper on each read; the wrapper holds nothing but the frame's keyboard
			// hook.
			get { return new DFLKeyboardHookAccess(keyboardHook); }
		}

		protected override void StartUpSequence()
		{
			Log.Add("start-up");
			threadSafeEventManager = new DFLThreadSafeEventManager(dflWindowsMessenger);
			// The key stroke manager is created and initialized here, before the timer starts, so
			// every step can use KeyStrokeManager.
			keyStrokeManager = new DFLKeyStrokeManager(keyboardHook, this);
			keyStrokeManager.Initialize();
			// As the engineering frame does: showing it in the taskbar re-creates its window.
			ShowInTaskbar = true;
			Show();
			// A Windows Forms timer runs each step on the frame's thread and leaves about 150 ms
			// of message processing between one step and the next.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 150;
			timer.Tick += delegate
			{
				try
				{
					// With n steps, ticks 0 to n-1 run them, ticks n to n+20 keep calling Close
					// for a frame that refuses, and tick n+21 gives up. For two steps that means
					// Close on ticks 2 to 22 and giving up on tick 23.
					if (_step < _steps.Length)
					{
						_steps[_step](this);
					}
					else if (_step > _steps.Length + 20)
					{
						timer.Stop();
						Log.Add("gave up");
						// Ending the message loop without closing lets Run return, and the "gave
						// up" entry lets a test tell this apart from a normal close.
						Application.ExitThread();
					}
					else
					{
						Close();
					}
				}
				catch (Exception e)
				{
					// Any exception, including a failed assertion inside a step, is kept in the
					// log rather than escaping the message loop, and the frame is abandoned.
					Log.Add(e.ToString());
					timer.Stop();
					Application.ExitThread();
				}
				_step++;
			};
			timer.Start();
		}

		/// <summary>
		/// Hands the frame the WM_ACTIVATE that Mono sends when the window manager activates
		/// (or deactivates) it.
		/// </summary>
		public void ReceiveActivation(bool active)
		{
			// The message goes straight into WndProc on the calling thread, with wParam 1 for
			// activation, 0 for deactivation, and lParam zero.
			Message message = Message.Create(Handle, 0x0006, new IntPtr(active ? 1 : 0), IntPtr.Zero);
			WndProc(ref message);
		}

		public override bool CanDocumentsClose()
		{
			Log.Add("documents asked");
			// Every close attempt adds one entry, so the log counts how often the frame was asked.
			return DocumentsMayClose;
		}

		public override void ShutDownSequence()
		{
			Log.Add("shutdown");
			base.ShutDownSequence();
		}

		/// <summary>
		/// Runs a frame on a thread of its own (its own desktop) until it is closed.
		/// </summary>
		public static List<string> Run(params Action<TestFrame>[] steps)
		{
			// Assigned on the frame's thread and read here only after Join has returned.
			List<string> log = null;
			Thread thread = new Thread(delegate()
			{
				using (new TemporaryUserFolder())
				{
					TestFrame frame = new TestFrame(steps);
					frame.Text = "DFL test frame";
					log = frame.Log;
					Application.Run(frame);
					frame.Dispose();
				}
			});
			// Windows Forms needs a single-threaded apartment on the thread that runs the frame.
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			// A frame that never closes fails the test after 60 seconds instead of hanging it.
			Assert.True(thread.Join(60000), "the frame did not close");
			return log;
		}
	}

	/// <summary>
	/// Hands a key stroke to the keyboard hook procedure of the frame, as its message filter does
	/// for a key pressed in the frame's thread.
	/// </summary>
	internal struct DFLKeyboardHookAccess
	{
		private readonly Callalor.DDP.DesktopFoundationLayer.KeyboardHook.DFLKeyboardHook _hook;

		public DFLKeyboardHookAccess(Callalor.DDP.DesktopFoundationLayer.KeyboardHook.DFLKeyboardHook hook)
		{
			_hook = hook;
		}

		public int Press(Keys key)
		{
			// Calls the hook procedure directly with HC_ACTION, the key code and 1; the tests add
			// up the returned values to count the keys the frame took.
			return _hook.KeyboardProc(NativeAPI.HC_ACTION, (int)key, 1);
		}
	}

	/// <summary>
	/// Joins the collection whose tests run one at a time, because Run swaps the process-wide user
	/// folder.
	/// </summary>
	[Collection("DFL user folder")]
	public class FrameWindowTests
	{
		[Fact]
		public void StartsOnceAndShutsDownWhenTheDocumentsMayClose()
		{
			// The first step refuses the close, and the second checks that the frame stayed
			// visible and then allows closing. The tick after the steps closes the frame, which is
			// why the documents are asked twice while start-up and shutdown each appear once.
			List<string> log = TestFrame.Run(
				delegate(TestFrame frame) { frame.DocumentsMayClose = false; frame.Close(); },
				delegate(TestFrame frame) { Assert.True(frame.Visible); frame.DocumentsMayClose = true; });

			Assert.Equal(new string[] { "start-up", "documents asked", "documents asked", "shutdown" }, log);
		}

		[Fact]
		public void KeyStrokesRunTheirActionAndOpenTheirWindow()
		{
			CommandActionImpl command = (CommandActionImpl)DesktopObjectFactory.CreateInstance(typeof(CommandActionImpl));
			command.Name = "Command";
			command.Key.Key = Keys.F9;
			ToggleStateAction toggle = (ToggleStateAction)DesktopObjectFactory.CreateInstance(typeof(ToggleStateAction));
			toggle.Name = "Toggle";
			toggle.Key.Key = Keys.F8;
			DFLDocumentWindow window = new DFLDocumentWindow();
			window.Name = "Window";
			window.Key.Key = Keys.F11;
			int clicks = 0;
			command.Click += delegate { clicks++; };
			int filtered = 0;

			// The keys are registered inside the first step, on the frame's thread, and the two
			// empty steps give the message loop two more ticks before the frame is closed.
			List<string> log = TestFrame.Run(
				delegate(TestFrame frame)
				{
					frame.KeyStrokeManager.RegisterKeyStroke(command);
					frame.KeyStrokeManager.RegisterKeyStroke(toggle);
					frame.KeyStrokeManager.RegisterKeyStroke(window);
					frame.Left.Focus();
				},
				delegate(TestFrame frame)
				{
					// F9, F8 and F11 belong to the command, the toggle and the window registered
					// in the previous step. Since F12 passes on, a total of 3 means those three
					// keys were taken.
					filtered += frame.Keyboard.Press(Keys.F9);
					filtered += frame.Keyboard.Press(Keys.F8);
					filtered += frame.Keyboard.Press(Keys.F11);
					// A key no one has passes on.
					filtered += frame.Keyboard.Press(Keys.F12);
				},
				delegate(TestFrame frame) { },
				delegate(TestFrame frame) { });

			Assert.DoesNotContain("gave up", log);
			Assert.Equal(3, filtered);
			Assert.Equal(1, clicks);
			Assert.True(toggle.CurrentState);
			Assert.True(window.Opened);
		}

		[Fact]
		public void FocusHookReportsTheWindowThatGotTheFocus()
		{
			List<string> focus = new List<string>();
			DFLFocusHook hook = null;
			string focusedInfo = null;

			TestFrame.Run(
				delegate(TestFrame frame)
				{
					// The hook is made inside a step so it belongs to the frame's thread; its
					// events are logged with the info string given to each observed panel.
					hook = new DFLFocusHook(frame);
					hook.SetHook();
					hook.GotFocus += delegate(object sender, GotFocusEventArgs args) { focus.Add("got " + args.Info); };
					hook.LostFocus += delegate(object sender, LostFocusEventArgs args) { focus.Add("lost " + args.Info); };
					hook.AddObservedWindow(frame.LeftPanel.Handle, "left");
					hook.AddObservedWindow(frame.RightPanel.Handle, "right");
					// The test expects focus in a text box to be reported for the observed panel
					// that holds it.
					frame.Left.Focus();
				},
				delegate(TestFrame frame) { frame.Right.Focus(); },
				delegate(TestFrame frame) { focusedInfo = hook.GetFocusedWindowInfo(); },
				delegate(TestFrame frame) { hook.Dispose(); });

			// Each focus move is a separate step, so the hook reports left gaining focus, then
			// losing it before right gains it.
			Assert.Equal(new string[] { "got left", "lost left", "got right" }, focus);
			Assert.Equal("right", focusedInfo);
		}

		[Fact]
		public void AModalDialogOfAnotherThreadReachesTheFrameControlsOnTheFrameThread()
		{
			List<bool> onFrameThread = new List<bool>();

			List<string> log = TestFrame.Run(
				delegate(TestFrame frame)
				{
					Thread frameThread = Thread.CurrentThread;
					// For each change of Left's Enabled state, records whether it happened on the
					// frame's thread; disabling and re-enabling around the dialog should give
					// exactly two entries.
					frame.Left.EnabledChanged += delegate { onFrameThread.Add(Thread.CurrentThread == frameThread); };
					// Another desktop's thread shows a modal dialog; Mono disables every open form from there.
					Thread other = new Thread(delegate()
					{
						using (Form dialog = new Form())
						{
							dialog.Shown += delegate { dialog.Close(); };
							dialog.ShowDialog();
						}
					});
					other.SetApartmentState(ApartmentState.STA);
					other.Start();
					// The step keeps pumping the frame's messages until the other thread has
					// finished and two changes have arrived, or 30 seconds pass. Without this
					// pumping, the frame's thread would stay inside this step and could not run
					// work sent to it from the other thread.
					for (DateTime end = DateTime.Now.AddSeconds(30); (other.IsAlive || onFrameThread.Count < 2) && DateTime.Now < end; )
					{
						Application.DoEvents();
						Thread.Sleep(20);
					}
				},
				delegate(TestFrame frame) { });

			Assert.DoesNotContain("gave up", log);
			Assert.Equal(new bool[] { true, true }, onFrameThread);
		}

		[Fact]
		public void FocusHookFollowsTheActivationOfTheFrame()
		{
			DFLFocusHook hook = null;
			bool activatedBefore = true;
			bool activatedAfter = false;

			TestFrame.Run(
				delegate(TestFrame frame)
				{
					hook = new DFLFocusHook(frame);
					hook.SetHook();
				},
				delegate(TestFrame frame)
				{
					// The flag starts false on a fresh hook and should turn true only once the
					// frame's activation reaches the hook.
					activatedBefore = hook.dialogClosed;
					frame.ReceiveActivation(true);
					// The hook sees the application activated (WM_ACTIVATEAPP) when the thread is idle.
					for (DateTime end = DateTime.Now.AddSeconds(20); !hook.dialogClosed && DateTime.Now < end; )
					{
						Application.DoEvents();
						Thread.Sleep(20);
					}
					// Read after up to 20 seconds of message pumping; true shows that the
					// activation was seen.
					activatedAfter = hook.dialogClosed;
				},
				delegate(TestFrame frame) { hook.Dispose(); });

			Assert.False(activatedBefore);
			Assert.True(activatedAfter);
		}
	}
}
