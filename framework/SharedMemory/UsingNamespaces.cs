// Namespace that ENGDesktopObjectPool.cs names in a using directive although it uses no type of it.
namespace Callalor.DDP.SharedMemory
{
}
