// Namespaces of the desktop services that callers import (using) without using a type of them;
// they are declared so that those using directives compile.

namespace Callalor.DDP.DesktopServices
{
}

namespace Callalor.DDP.DesktopServices.ViewManager
{
}

namespace Callalor.DDP.DesktopServices.ApplicationManager
{
}

namespace Callalor.DDP.DesktopServices.OptionsManager
{
}

namespace Callalor.DDP.DesktopServices.ActionManager
{
}

namespace Callalor.DDP.DesktopServices.KeyboardHook
{
}

namespace Callalor.DDP.DesktopServices.Descriptions
{
}

namespace Callalor.DDP.DesktopServices.ActionContainerManager
{
}

namespace Callalor.DDP.DesktopServices.NamespaceManager
{
}

namespace Callalor.DDP.DesktopServices.StatusbarManager
{
}

namespace Callalor.DDP.DesktopServices.ModalFormManager
{
}

namespace Callalor.DDP.DesktopServices.ContextMenuManager
{
}

namespace Callalor.DDP.DesktopServices.ContextManager
{
}

namespace Callalor.DDP.DesktopServices.FactoryHookManager
{
}
