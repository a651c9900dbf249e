// Namespaces of the foundation objects that files name in a using directive although they use
// no type of them (DFLDocumentWindow.cs, DFLKeyStrokeManager_Execute.cs, ENGSplashScreen.cs).
namespace Callalor.DDP.FoundationObjects.Events
{
}

namespace Callalor.DDP.FoundationObjects.Types
{
}

namespace Callalor.DDP.FoundationObjects.Persist
{
}

namespace Callalor.DDP.FoundationObjects.GlobalIdentifiers
{
}

namespace Callalor.DDP.FoundationObjects.RootObjects
{
}

namespace Callalor.DDP.FoundationObjects.Services.Logging.Events.Task
{
}
