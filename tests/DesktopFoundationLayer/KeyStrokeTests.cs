/*
 * Tests the key stroke manager's handling of user key assignments. It checks how an action's user
 * and default keys are written to and read from XML, how a key already taken is refused to a
 * window, and how a changed key survives a save and a new manager. It also checks that keys open
 * the model's own document and tool windows inside a running TestFrame. Managers built with null
 * arguments serve the tests that need no frame or keyboard hook.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopFoundationLayer.ConfigurationFileManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.KeyStrokeManager;
using Callalor.DDP.DesktopFoundationLayer.PersistenceManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;
using Callalor.DDP.DesktopObjects.Factory;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.XmlDoc;
using Xunit;

namespace Callalor.DDP.Tests.DesktopFoundationLayer
{
	/// <summary>
	/// Joins the collection that runs user-folder tests one at a time, since two tests here swap
	/// the process-wide user folder.
	/// </summary>
	[Collection("DFL user folder")]
	public class KeyStrokeTests
	{
		private static string WriteXml(DFLKeyStrokeInfo info)
		{
			StringWriter text = new StringWriter();
			XmlTextWriter writer = new XmlTextWriter(text);
			info.GetXml(writer);
			// The writer is flushed before the text is taken; otherwise output still in its buffer
			// would be missing.
			writer.Flush();
			return text.ToString();
		}

		private static DFLKeyStrokeInfoAction ReadXml(DFLKeyStrokeManager manager, string xml)
		{
			Xml node = new Xml();
			node.LoadXml(xml);
			DFLKeyStrokeInfoAction info = new DFLKeyStrokeInfoAction(manager);
			// SetXml fills a new info, bound to the given manager, from the parsed node.
			info.SetXml(node);
			return info;
		}

		/// <summary>
		/// In these cases, a default of Ctrl+S is written in the Keys enum's own form "S, Control"
		/// and a key of Null is kept. A key equal to its default writes nothing at all, and an
		/// unknown key name is written as None.
		/// </summary>
		[Theory]
		[InlineData("<Action id='Action:{1}' key='F5' default='Ctrl+S'/>", "<Action id=\"Action:{1}\" key=\"F5\" default=\"S, Control\" />")]
		[InlineData("<Action id='Action:{1}' key='Null' default='S, Control'/>", "<Action id=\"Action:{1}\" key=\"Null\" default=\"S, Control\" />")]
		[InlineData("<Action id='Action:{1}' key='S, Control' default='Ctrl+S'/>", "")]
		[InlineData("<Action id='Action:{1}' key='NoSuchKey' default='Ctrl+S'/>", "<Action id=\"Action:{1}\" key=\"None\" default=\"S, Control\" />")]
		public void UserKeyXmlRoundTrip(string xml, string written)
		{
			DFLKeyStrokeManager manager = new DFLKeyStrokeManager(null, null);

			string first = WriteXml(ReadXml(manager, xml));

			Assert.Equal(written, first);
			// Whatever was written must read back and write out as the same text, so the written
			// form is stable.
			if (first.Length > 0)
			{
				Assert.Equal(first, WriteXml(ReadXml(manager, first)));
			}
		}

		[Fact]
		public void WindowKeyThatClashesIsCleared()
		{
			DFLKeyStrokeManager manager = new DFLKeyStrokeManager(null, null);
			DFLDocumentWindow first = new DFLDocumentWindow();
			first.Name = "first";
			first.Key.Key = Keys.Control | Keys.F2;
			DFLDocumentWindow second = new DFLDocumentWindow();
			second.Name = "second";
			second.Key.Key = Keys.Control | Keys.F2;
			DFLDocumentWindow third = new DFLDocumentWindow();
			third.Name = "third";
			third.Key.Key = Keys.Control | Keys.F4;

			manager.RegisterKeyStroke(first);
			manager.RegisterKeyStroke(second);
			manager.RegisterKeyStroke(third);
			// The third window's key is changed after registration and the manager still clears
			// it, so the manager tracks key changes of registered objects, not only their keys at
			// registration.
			third.Key.Key = Keys.Control | Keys.F2;

			Assert.Equal(Keys.Control | Keys.F2, first.Key.Key);
			Assert.Equal(Keys.None, second.Key.Key);
			Assert.Equal(Keys.None, third.Key.Key);
			// The first owner of the clashing key keeps it.
			Assert.Same(first, manager.FindKeyStrokeInfo(Keys.Control | Keys.F2, null).DesktopObject);
		}

		[Fact]
		public void UserKeyPersistsAcrossANewManager()
		{
			using (TemporaryUserFolder folder = new TemporaryUserFolder())
			{
				// Registered on the desktop that TemporaryUserFolder gave this thread, before the
				// persistence manager is made.
				ServiceManager.GetInstance().RegisterService(ConfigurationFileManagerService.GUID, new DFLConfigurationFileManager("DDP.DFLTestAppSettings.xml"));
				DFLPersistenceManager persistence = new DFLPersistenceManager(null);
				DFLKeyStrokeManager manager = new DFLKeyStrokeManager(null, null);
				CommandActionImpl action = (CommandActionImpl)DesktopObjectFactory.CreateInstance(typeof(CommandActionImpl));
				action.GUID = "{3E1B6A55-2A0B-4C47-9E0C-6B2B1C7A9D01}";
				// Ctrl+S is the key at registration, and the next manager reports it as the
				// default.
				action.Key.Key = Keys.Control | Keys.S;
				manager.RegisterKeyStroke(action);
				// The user gives the action another key.
				action.Key.Key = Keys.F5;
				manager.SaveKeyInfo();
				// Flushing writes the saved key info to the file in the temporary folder, where
				// the next managers find it.
				persistence.Flush();

				new DFLPersistenceManager(null);
				DFLKeyStrokeManager nextManager = new DFLKeyStrokeManager(null, null);
				// Loading comes before registering, so the stored user key F5 replaces Ctrl+S when
				// an action with the same GUID registers.
				nextManager.LoadKeyInfo();
				CommandActionImpl nextAction = (CommandActionImpl)DesktopObjectFactory.CreateInstance(typeof(CommandActionImpl));
				nextAction.GUID = action.GUID;
				nextAction.Key.Key = Keys.Control | Keys.S;
				nextManager.RegisterKeyStroke(nextAction);

				Assert.Equal(Keys.F5, nextAction.Key.Key);
				Assert.Equal(Keys.Control | Keys.S, nextManager.FindKeyStrokeInfo(Keys.F5, null).DefaultKeys);
			}
		}

		[Fact]
		public void KeyOpensADocumentAndAToolWindowOfTheModelsOwnClasses()
		{
			// The default factory makes the model's own window classes, not derived ones.
			DesktopObjectFactory.Instance = null;
			DocumentWindow document = (DocumentWindow)DesktopObjectFactory.CreateInstance(typeof(DocumentWindow));
			document.Name = "Document";
			document.Key.Key = Keys.F6;
			ToolWindow tool = (ToolWindow)DesktopObjectFactory.CreateInstance(typeof(ToolWindow));
			tool.Name = "Tool";
			tool.Key.Key = Keys.F7;
			int filtered = 0;

			List<string> log = TestFrame.Run(
				delegate(TestFrame frame)
				{
					frame.KeyStrokeManager.RegisterKeyStroke(document);
					frame.KeyStrokeManager.RegisterKeyStroke(tool);
					frame.Left.Focus();
					// The windows open later on the frame's thread: it stays open until they have.
					frame.Closing += delegate(object sender, System.ComponentModel.CancelEventArgs e) { e.Cancel = !document.Opened || !tool.Visible; };
				},
				delegate(TestFrame frame)
				{
					filtered += frame.Keyboard.Press(Keys.F6);
					filtered += frame.Keyboard.Press(Keys.F7);
				});

			// The frame's Closing handler cancels every close until the document is open and the
			// tool is visible, so TestFrame keeps retrying up to its limit. "gave up" in the log
			// means they never opened.
			Assert.DoesNotContain("gave up", log);
			Assert.Equal(2, filtered);
			Assert.True(document.Opened);
			Assert.True(tool.Visible);
		}
	}
}
