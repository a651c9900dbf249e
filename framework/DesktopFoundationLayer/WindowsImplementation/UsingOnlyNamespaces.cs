// Namespaces of this layer that DFLDocumentWindow imports (using) without using a type of them;
// they are declared so that those using directives compile.

namespace Callalor.DDP.DesktopFoundationLayer.WindowsImplementation.Settings
{
}

namespace Callalor.DDP.DesktopFoundationLayer.WindowsImplementation.Actions
{
}
