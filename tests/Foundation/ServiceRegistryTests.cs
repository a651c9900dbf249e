/*
 * Checks the core service registry and the per-desktop service registry. A core service named in
 * the configuration file is created once and found again under a differently formatted GUID. A
 * service registered on a thread registered under one desktop ID is seen by that desktop and by
 * its attached child threads, but not by another desktop.
 */
using System.Threading;

using Callalor.DDP.CoreServices;
using Callalor.DDP.CoreServices.BrandingManager;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.ProgressBar;
using Xunit;

namespace Callalor.DDP.Tests.Foundation
{
    public class ServiceRegistryTests
    {
        [Fact]
        public void CoreServiceIsCreatedOnceFromTheConfigurationFile()
        {
            CoreServiceManager manager = CoreServiceManager.GetInstance();
            object branding = manager.LoadCoreService("{77DCA585-42A4-43be-937D-2659B66C7F11}");
            Assert.IsType<BrandingManagerService>(branding);
            // The same instance comes back for the lower-case GUID without braces, so the lookup
            // ignores case and braces.
            Assert.Same(branding, manager.GetCoreService("77dca585-42a4-43be-937d-2659b66c7f11"));
            // Not named in DDP.CoreServices.xml: the frame window then shows reports itself.
            Assert.Null(manager.LoadCoreService(ExceptionReportService.GUID));
        }

        [Fact]
        public void ACoreServiceLoadedInASecondDesktopRegistersItsServicesThere()
        {
            // The first load runs on the test thread. The second, on a thread registered as
            // desktop 9, must yield a separate progress bar manager there.
            CoreServiceManager.GetInstance().LoadCoreService(ProgressBarCoreService.GUID);
            object first = ServiceManager.GetInstance().QueryService(ProgressBarService.guid);
            object second = null;
            Thread desktop = new Thread(delegate ()
            {
                MultiDesktopServiceInstancesManager.RegisterThreadId("9");
                // As the copy info dialog of a new desktop window loads it.
                CoreServiceManager.GetInstance().LoadCoreService(ProgressBarCoreService.GUID);
                second = ServiceManager.GetInstance().QueryService(ProgressBarService.guid);
                // Desktop 9's managers are released before the thread's registration is removed.
                MultiDesktopServiceInstancesManager.ReleaseManagers("9");
                MultiDesktopServiceInstancesManager.UnRegisterThreadId("9");
            });
            desktop.Start();
            desktop.Join();

            Assert.IsAssignableFrom<IProgressBarManager>(second);
            Assert.NotSame(first, second);
        }

        [Fact]
        public void EachDesktopHasItsOwnServicesAndWorkersShareThem()
        {
            const string guid = "{0B3F1F2E-7C11-4D5A-9E0D-5A1B2C3D4E5F}";
            object service = new object();
            object seenByWorker = null, seenByOtherDesktop = "unset";
            Thread desktop = new Thread(delegate ()
            {
                MultiDesktopServiceInstancesManager.RegisterThreadId("7");
                ServiceManager.GetInstance().RegisterService(guid, service);
                // The desktop thread generates a child ID and the worker attaches it, so the
                // worker's query uses desktop 7's registry and finds the service even with the
                // GUID in lower case.
                string childId = MultiDesktopServiceInstancesManager.GenerateIdForChildThread();
                Thread worker = new Thread(delegate ()
                {
                    MultiDesktopServiceInstancesManager.AttachChildThreadId(childId);
                    seenByWorker = ServiceManager.GetInstance().QueryService(guid.ToLowerInvariant());
                    MultiDesktopServiceInstancesManager.DetachChildThreadId(childId);
                });
                worker.Start();
                worker.Join();
                Thread other = new Thread(delegate ()
                {
                    // A thread registered as desktop 8 gets null for the same GUID. This
                    // overwrites the unset marker and so shows that the lookup ran.
                    MultiDesktopServiceInstancesManager.RegisterThreadId("8");
                    seenByOtherDesktop = ServiceManager.GetInstance().QueryService(guid);
                    MultiDesktopServiceInstancesManager.UnRegisterThreadId("8");
                });
                other.Start();
                other.Join();
                MultiDesktopServiceInstancesManager.ReleaseManagers("7");
                MultiDesktopServiceInstancesManager.UnRegisterThreadId("7");
            });
            desktop.Start();
            desktop.Join();

            Assert.Same(service, seenByWorker);
            Assert.Null(seenByOtherDesktop);
        }
    }
}
