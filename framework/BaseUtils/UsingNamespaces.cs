// Namespaces of the base utilities that files name in a using directive although they use no
// type of them (DFLKeyboardHook.cs, DFLLayoutControl.cs, ENGSplashScreen.cs ...).
namespace Callalor.DDP.BaseUtils.Collections
{
}

namespace Callalor.DDP.BaseUtils.ResourceUtils
{
}

namespace Callalor.DDP.BaseUtils.ConfigLoader.BaseConfigLoader
{
}
