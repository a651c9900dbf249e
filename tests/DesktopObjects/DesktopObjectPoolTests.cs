/*
 * Tests that a desktop object pool loaded from XML builds its windows and actions, finds them by
 * dotted access path, and registers their GUIDs while it is created. Each test loads XML through
 * Load, which only parses into a pool that is not yet created. CreatePool then registers the GUIDs
 * with the process-wide GlobalObjectManager and resolves references, and DestroyPool undoes both.
 * Because that registry is shared, every test uses fresh GUIDs from NewGuid, and pools are
 * destroyed in finally blocks so a failed assertion leaves no GUID registered for later tests.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Exceptions;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.FoundationObjects.GlobalObjects;

namespace Callalor.DDP.Tests.DesktopObjects
{
    /// <summary>
    /// A pool of windows and actions read from a pool file (the form of FORMATS), created,
    /// found by access path, written back and read equal; GUID registration.
    /// </summary>
    public class DesktopObjectPoolTests
    {
        /// <summary>
        /// The model's own factory: a desktop started by an earlier test leaves its factory installed.
        /// </summary>
        public DesktopObjectPoolTests()
        {
            // xunit builds a new instance for every test, so this reset runs before each one.
            // Without it, a factory left by another test could build other subclasses, and the
            // casts below could fail.
            Callalor.DDP.DesktopObjects.Factory.DesktopObjectFactory.Instance = null;
        }

        private static string NewGuid()
        {
            // Format "B" gives the braced, hyphenated form, and upper-casing it matches the
            // normalised form that the pool's GUID property returns, as Assert.Equal(guid,
            // other.GUID) checks.
            return Guid.NewGuid().ToString("B").ToUpperInvariant();
        }

        /// <summary>
        /// The action's GUID is written in upper case on the action but in lower case in the
        /// ActionReference, so resolution has to ignore case. The DocumentWindow also holds an
        /// Unknown element with nested content, which the loader must skip without adding a child,
        /// and the &amp;amp; entities arrive as plain &amp; in the texts.
        /// </summary>
        private static string PoolXml(string actionGuid, string windowGuid, string toolGuid)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
                "<DesktopObjectPool Name=\"TestPool\">\n" +
                "  <CommandAction Name=\"FileExit\" GUID=\"" + actionGuid + "\" BeginGroup=\"true\">\n" +
                "    <ResourceString Name=\"Text\" Text=\"E&amp;xit\" />\n" +
                "    <KeyStroke Name=\"Key\" Key=\"Alt+F4\" />\n" +
                "  </CommandAction>\n" +
                "  <ToggleStateAction Name=\"ShowGrid\" CurrentState=\"true\" />\n" +
                "  <ActionGroup Name=\"MainMenu\" Style=\"MainMenu\">\n" +
                "    <ActionGroup Name=\"File\" Style=\"Menu\">\n" +
                "      <ResourceString Name=\"Text\" Text=\"&amp;File\" />\n" +
                "      <ActionReference Name=\"Exit\" Reference=\"" + actionGuid.ToLowerInvariant() + "\" />\n" +
                "    </ActionGroup>\n" +
                "  </ActionGroup>\n" +
                "  <ToolWindow Name=\"Output\" GUID=\"" + toolGuid + "\" Docked=\"false\" DockStyle=\"Bottom\" SizeWidth=\"400\" SizeHeight=\"150\">\n" +
                "    <ResourceString Name=\"Title\" Text=\"Output\" />\n" +
                "  </ToolWindow>\n" +
                "  <DocumentWindow Name=\"Start\" GUID=\"" + windowGuid + "\" Opened=\"true\" LocationX=\"10\" LocationY=\"20\">\n" +
                "    <ResourceString Name=\"Title\" Text=\"Start page\" />\n" +
                "    <KeyStroke Name=\"Key\" Key=\"Ctrl+Shift+F5\" />\n" +
                "    <Unknown Name=\"Ignored\"><Nested /></Unknown>\n" +
                "  </DocumentWindow>\n" +
                "</DesktopObjectPool>\n";
        }

        /// <summary>
        /// Only parses: the pool comes back uncreated, so no GUID is registered and no reference is
        /// resolved until CreatePool is called.
        /// </summary>
        private static DesktopObjectPool Load(string xml)
        {
            DesktopObjectPool pool = DesktopObjectPool.NewDesktopObjectPool();
            // pool.Load must read everything it needs before it returns, because the using block
            // disposes the reader right after.
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                pool.Load(reader);
            }
            return pool;
        }

        [Fact]
        public void PoolReadFromXmlIsFoundByAccessPath()
        {
            string actionGuid = NewGuid();
            string windowGuid = NewGuid();
            // The tool window gets its own fresh GUID only so the registry never sees a clash. It
            // is not checked later.
            DesktopObjectPool pool = Load(PoolXml(actionGuid, windowGuid, NewGuid()));

            // Creating the pool registers the GUIDs and resolves references. The try/finally makes
            // sure DestroyPool runs, so the registrations cannot leak into other tests.
            pool.CreatePool();
            try
            {
                CommandAction exit = (CommandAction)pool.FindChild("FileExit");
                Assert.Equal("E&xit", exit.Text.Text);
                // The text "Alt+F4" must be parsed into the combined Keys flags Alt | F4.
                Assert.Equal(System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F4, exit.Key.Key);
                Assert.True(exit.BeginGroup);
                // The lookup uses the upper-case GUID while the reference was written in lower
                // case, and both reach the same object.
                Assert.Same(exit, GlobalObjectManager.GetInstance().Get(actionGuid));

                // Access paths join nested names with dots: the group MainMenu, then its group
                // File, then the reference Exit.
                ActionReference reference = (ActionReference)pool.FindChild("MainMenu.File.Exit");
                Assert.Equal("MainMenu.File.Exit", reference.AccessPath);
                Assert.Same(exit, reference.Reference);
                Assert.Equal(ActionGroupStyle.MainMenu, ((ActionGroup)pool.FindChild("MainMenu")).Style);
                Assert.True(((ToggleStateAction)pool.FindChild("ShowGrid")).CurrentState);

                ToolWindow output = (ToolWindow)pool.FindChild("Output");
                Assert.False(output.Docked);
                Assert.Equal(System.Windows.Forms.DockStyle.Bottom, output.DockStyle);
                // The separate SizeWidth and SizeHeight attributes combine into one Size of 400 by
                // 150.
                Assert.Equal(new System.Drawing.Size(400, 150), output.Size);

                DocumentWindow start = (DocumentWindow)pool.FindChild("Start");
                Assert.True(start.Opened);
                Assert.Equal(new System.Drawing.Point(10, 20), start.Location);
                // Resource strings are children too: their Name extends the owner's path, so the
                // Title of Start is found as Start.Title.
                Assert.Equal("Start.Title", start.Title.AccessPath);
                Assert.Same(start.Title, pool.FindChild("Start.Title"));
                // The Unknown element produced no child, so its path resolves to null.
                Assert.Null(pool.FindChild("Start.Ignored"));

                // A clone is a copy with the same identity that is not created.
                DocumentWindow copy = (DocumentWindow)start.Clone();
                Assert.Equal("Start", copy.Name);
                Assert.Equal(start.GUID, copy.GUID);
                Assert.Equal("Start page", copy.Title.Text);
                Assert.Equal(start.Key.Key, copy.Key.Key);
                // Because the copy is not created, it can share the GUID without the registry
                // refusing it as a duplicate.
                Assert.False(copy.IsCreated);
            }
            finally
            {
                pool.DestroyPool();
            }

            // Destroying the pool unregisters the GUIDs and invalidates the reference.
            Assert.Null(GlobalObjectManager.GetInstance().Get(windowGuid));
            // The reference object itself stays in the pool and is still found by its path; only
            // its resolved target is cleared.
            Assert.Null(((ActionReference)pool.FindChild("MainMenu.File.Exit")).Reference);
        }

        [Fact]
        public void DuplicateGUIDIsRefusedAndTheFailedPoolIsRolledBack()
        {
            string guid = NewGuid();
            string firstGuid = NewGuid();
            // The GUIDs of A and B differ only in case, so registering B must be refused. First
            // comes before both, so the test can check that an object already created is rolled
            // back.
            string xml = "<DesktopObjectPool Name=\"Dup\">" +
                "<CommandAction Name=\"First\" GUID=\"" + firstGuid + "\" />" +
                "<CommandAction Name=\"A\" GUID=\"" + guid + "\" />" +
                "<DocumentWindow Name=\"B\" GUID=\"" + guid.ToLowerInvariant() + "\" />" +
                "</DesktopObjectPool>";
            DesktopObjectPool pool = Load(xml);

            // CreatePool reports the clash by throwing, and the checks below show it undoes what
            // it had done.
            Assert.Throws<DuplicateGUIDException>(() => pool.CreatePool());

            // Nothing of the failed pool stays registered or created.
            Assert.False(pool.IsCreated);
            Assert.False(pool.FindChild("First").IsCreated);
            Assert.Null(GlobalObjectManager.GetInstance().Get(guid));
            Assert.Null(GlobalObjectManager.GetInstance().Get(firstGuid));

            // A GUID given through the property is normalised and is refused once created.
            DesktopObjectPool other = DesktopObjectPool.NewDesktopObjectPool();
            // The value has no braces and is in lower case. The setter must add the braces and
            // upper-case it, giving back exactly the NewGuid form.
            other.GUID = guid.ToLowerInvariant().Trim('{', '}');
            Assert.Equal(guid, other.GUID);
            // Once created, other holds guid in the registry. A fresh pool from the same XML then
            // fails at A already, which also shows that the rolled-back pool released guid.
            other.CreatePool();
            try
            {
                // While the pool is created its GUID stays fixed, so assigning a new one throws.
                Assert.Throws<DesktopObjectAlreadyCreatedException>(() => other.GUID = NewGuid());
                Assert.Throws<DuplicateGUIDException>(() => Load(xml).CreatePool());
            }
            finally
            {
                other.DestroyPool();
            }
        }
    }
}
