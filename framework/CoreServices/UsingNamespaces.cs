// Namespaces of core services that ENGFrameWindow.cs and ENGSplashScreen.cs name in a using
// directive although they use no type of them.
namespace Callalor.DDP.CoreServices.LicenseManager
{
}

namespace Callalor.DDP.CoreServices.TaskManager
{
}
