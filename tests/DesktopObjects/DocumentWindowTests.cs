/*
 * Tests how a document window opens and closes, and how resource strings report their changes.
 * LiveDocumentWindow overrides Open and Close: setting Opened reaches these overrides only once
 * the pool is created, and Close asks the QueryCloseDocument listeners before it raises the closed
 * event. The resource test records every ResourceItemChanged raised by one string across changes
 * to its text, description, ID and UI culture. It then checks that a destroyed pool no longer
 * hears culture changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xunit;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Factory;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.FoundationObjects.Localization;

namespace Callalor.DDP.Tests.DesktopObjects
{
    /// <summary>
    /// A document window opened and closed as the window layer's live subclass does it, with a
    /// QueryClose veto; resource items telling their changes.
    /// </summary>
    public class DocumentWindowTests
    {
        /// <summary>
        /// Closes only when no QueryCloseDocument listener cancels, as the live document windows do.
        /// </summary>
        public class LiveDocumentWindow : DocumentWindow
        {
            /// <summary>
            /// Counts the calls so the test can tell whether setting Opened reached Open.
            /// </summary>
            public int OpenCalls;

            public override void Open()
            {
                OpenCalls++;
                // Raising the opened event is what the test records as the "opened" entry.
                OnDocumentWindowOpened();
            }

            public override bool Close()
            {
                // A true result means a listener cancelled. Returning false then keeps the window
                // open and raises no closed event.
                if (OnQueryCloseDocumentWindow(false))
                    return false;
                OnDocumentWindowClosed();
                return true;
            }
        }

        [Fact]
        public void DocumentWindowOpensAndClosesUnlessAListenerVetoes()
        {
            DesktopObjectPool pool = DesktopObjectPool.NewDesktopObjectPool();
            // The cast requires the factory to return an instance of exactly the requested type.
            LiveDocumentWindow window = (LiveDocumentWindow)DesktopObjectFactory.CreateInstance(typeof(LiveDocumentWindow));
            window.Name = "Doc";
            // Adding the window to the pool makes it created and destroyed together with the pool.
            pool.AddObject(window);

            // Before creation the flag is only recorded.
            window.Opened = true;
            Assert.Equal(0, window.OpenCalls);
            // Cleared again so the pool is created with the window closed, and the first
            // assignment of true below really opens it, giving OpenCalls 1.
            window.Opened = false;

            pool.CreatePool();
            try
            {
                List<string> events = new List<string>();
                window.DocumentWindowOpened += delegate { events.Add("opened"); };
                window.DocumentWindowClosed += delegate { events.Add("closed"); };
                bool veto = true;
                int asked = 0;
                // The sender must be the window itself. The captured veto variable lets later
                // lines change the listener's answer.
                window.QueryCloseDocument += delegate(object sender, QueryCloseDocumentWindowEventArgs e)
                {
                    asked++;
                    Assert.Same(window, sender);
                    e.CancelClose = veto;
                };

                window.Opened = true;
                Assert.True(window.Opened);
                Assert.Equal(1, window.OpenCalls);

                // Vetoed: Close returns false, Opened stays true, and the first question has been
                // asked.
                window.Opened = false;
                Assert.True(window.Opened);

                veto = false;
                // The second attempt is not vetoed, so asked reaches 2 and the events list holds
                // exactly one open and one close.
                window.Opened = false;
                Assert.False(window.Opened);
                Assert.Equal(2, asked);
                Assert.Equal(new[] { "opened", "closed" }, events.ToArray());
            }
            finally
            {
                pool.DestroyPool();
            }
        }

        [Fact]
        public void TheTitleAWindowMakesForItselfIsOwnedByIt()
        {
            LiveDocumentWindow window = (LiveDocumentWindow)DesktopObjectFactory.CreateInstance(typeof(LiveDocumentWindow));

            // Even without a pool, the window is the parent of its own title, and the title's
            // state is Owned.
            Assert.Same(window, window.Title.Parent);
            Assert.Equal(DesktopObjectState.Owned, window.Title.State);
        }

        [Fact]
        public void ResourceStringChangeRaisesResourceItemChanged()
        {
            CultureInfo culture = CultureInfo.CurrentUICulture;
            List<ResourceItem> changed = new List<ResourceItem>();
            DesktopObjectPool pool = DesktopObjectPool.NewDesktopObjectPool();
            // The BaseName names no resource set, so lookups find nothing and the literal texts
            // stay in place.
            AssemblyResourceDescription description = pool.NewAssemblyResourceDescription();
            description.GUID = Guid.NewGuid().ToString();
            description.BaseName = "No.Such.Resources";
            pool.ResourceDescriptions.Add(description);
            pool.CreatePool();
            try
            {
                // A string made by the description of a created pool comes back already created.
                ResourceString text = description.CreateString("Ok");
                Assert.True(text.IsCreated);
                text.ResourceItemChanged += delegate(ResourceItem sender, EventArgs e) { changed.Add(sender); };

                text.Text = "OK";
                Assert.Single(changed);
                Assert.Equal("OK", text.Text);

                // Setting the same text again is not a change, so the count stays at one.
                text.Text = "OK";
                Assert.Single(changed);

                // Pointing the string at its description is a change too; resources that cannot be
                // found leave the literal text.
                text.ResourceDescription.SetByObject(description);
                Assert.Equal(2, changed.Count);
                Assert.Same(description, text.ResourceDescription.Reference);
                Assert.Equal("OK", text.Text);

                // Changing the ID counts as the third change.
                text.ID = "Cancel";
                Assert.Equal(3, changed.Count);

                // A new UI culture may change every described text of a created pool.
                GlobalResourceManager.GetInstance().UICulture = new CultureInfo(culture.Name == "de-DE" ? "fr-FR" : "de-DE");
                Assert.Equal(4, changed.Count);
                Assert.All(changed, item => Assert.Same(text, item));
            }
            finally
            {
                pool.DestroyPool();
                // The culture is restored only after DestroyPool, so this change reaches no pool
                // listener.
                GlobalResourceManager.GetInstance().UICulture = culture;
            }

            // A destroyed pool no longer listens to culture changes.
            int count = changed.Count;
            GlobalResourceManager.GetInstance().UICulture = new CultureInfo("fr-FR");
            GlobalResourceManager.GetInstance().UICulture = culture;
            // Both culture changes after destruction must leave the count as it was.
            Assert.Equal(count, changed.Count);
        }
    }
}
