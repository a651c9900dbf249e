// Namespaces of the desktop-object model that callers import (using) without using a type of
// them; they are declared so that those using directives compile.

namespace Callalor.DDP.DesktopObjects.Settings
{
}

namespace Callalor.DDP.DesktopObjects.Settings.Convert
{
}

namespace Callalor.DDP.DesktopObjects.Settings.BasicData
{
}

namespace Callalor.DDP.DesktopObjects.Hook.System
{
}
