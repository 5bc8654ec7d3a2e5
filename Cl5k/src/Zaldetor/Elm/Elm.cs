// Imported by several files of this library; nothing in it is used.
namespace Zaldetor.Elm
{
}
