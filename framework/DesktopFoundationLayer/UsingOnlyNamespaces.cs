// Namespaces of this layer that the desktops import (using) without using a type of them: the
// key stroke manager and the keyboard hook live in .KeyStrokeManager and .KeyboardHook.
namespace Callalor.DDP.DesktopFoundationLayer.KeyStrokeManagerImplementation
{
}

namespace Callalor.DDP.DesktopFoundationLayer.KeyboardHookImplementation
{
}
