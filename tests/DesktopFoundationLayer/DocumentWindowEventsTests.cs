/*
 * Checks the document window event hub on its own, without a frame, by having every handler append
 * to one shared list that is compared with the expected sequence. One test drives activations and
 * a close through the hub and fixes the order in which the hub's events, the windows' own events
 * and the change event fire. The other test adds one handler per vote and checks how the hub
 * combines their answers to a query-close and how many handlers it asks.
 */
using System;
using System.Collections.Generic;

using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Xunit;

namespace Callalor.DDP.Tests.DesktopFoundationLayer
{
	public class DocumentWindowEventsTests
	{
		private static DFLDocumentWindow NewWindow(string name)
		{
			DFLDocumentWindow window = new DFLDocumentWindow();
			window.Name = name;
			return window;
		}

		private static string NameOf(Window window)
		{
			// The change event reports no previous window on the first activation and no new
			// window when activation is cleared, so a null window is logged as "none".
			return (window != null) ? window.Name : "none";
		}

		[Fact]
		public void ActiveDocumentChangeRaisesItsEventsInOrder()
		{
			List<string> log = new List<string>();
			DFLDocumentWindowEvents events = new DFLDocumentWindowEvents();
			DFLDocumentWindow first = NewWindow("first");
			DFLDocumentWindow second = NewWindow("second");
			foreach (DFLDocumentWindow window in new DFLDocumentWindow[] { first, second })
			{
				// Each handler logs the name of the window it was added to, so the expected log
				// can tell the two windows' own events apart from the hub's.
				window.DocumentWindowActivated += delegate { log.Add(window.Name + " activated"); };
				window.DocumentWindowDeactivated += delegate { log.Add(window.Name + " deactivated"); };
			}
			events.DocumentWindowActivated += delegate(object sender, DocumentWindowManagerEventArgs args) { log.Add("manager: " + args.Source.Name + " activated"); };
			events.DocumentWindowDeactivated += delegate(object sender, DocumentWindowManagerEventArgs args) { log.Add("manager: " + args.Source.Name + " deactivated"); };
			events.ActiveDocumentWindowChanged += delegate(object sender, DocumentWindowManagerActiveDocumentChangedEventArgs args)
			{
				log.Add("changed " + NameOf(args.PreviousWindow) + " -> " + NameOf(args.NewWindow));
			};

			events.OnActiveDocumentWindowChanged(this, first);
			events.OnActiveDocumentWindowChanged(this, second);
			// The same window again changes nothing.
			events.OnActiveDocumentWindowChanged(this, second);
			// A closed window is forgotten: activating nothing after it deactivates no one.
			events.OnDocumentWindowClosed(this, new DocumentWindowManagerEventArgs(second));
			events.OnActiveDocumentWindowChanged(this, null);

			// Read in order, the expected log shows that on a change the old window's own
			// deactivation comes before the hub's, then the change event, then the hub's
			// activation before the window's own. Repeating second and changing to null after the
			// close add no entries, not even a change event.
			Assert.Equal(new string[]
			{
				"changed none -> first", "manager: first activated", "first activated",
				"first deactivated", "manager: first deactivated", "changed first -> second", "manager: second activated", "second activated",
			}, log);
		}

		[Theory]
		[InlineData("Cancel,Cancel", "Cancel", 2)]
		[InlineData("Ok,Cancel", "Ok", 2)]
		[InlineData("Ok,No,Ok", "No", 2)]
		public void QueryCloseVoteOfTheHandlers(string votes, string result, int handlersAsked)
		{
			DFLDocumentWindowEvents events = new DFLDocumentWindowEvents();
			int asked = 0;
			foreach (string vote in votes.Split(','))
			{
				CloseDocumentWindow answer = (CloseDocumentWindow)Enum.Parse(typeof(CloseDocumentWindow), vote);
				// Each handler counts its call and writes its vote into the shared args, so the
				// final value of Close is whatever the hub leaves after asking.
				events.DocumentWindowQueryClose += delegate(object sender, DocumentWindowManagerQueryCloseEventArgs args)
				{
					asked++;
					args.Close = answer;
				};
			}
			DocumentWindowManagerQueryCloseEventArgs queryArgs = new DocumentWindowManagerQueryCloseEventArgs(NewWindow("doc"));

			events.OnDocumentWindowQueryClose(this, queryArgs);

			// The cases fix the combining rule. Ok followed by Cancel leaves Ok, and two Cancels
			// leave Cancel. After a No the third handler is never asked, so two calls are counted
			// in every case.
			Assert.Equal(result, queryArgs.Close.ToString());
			Assert.Equal(handlersAsked, asked);
		}
	}
}
