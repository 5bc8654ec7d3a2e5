// Imported by several files of this library; nothing in it is used.
namespace CL5KLOG
{
}
