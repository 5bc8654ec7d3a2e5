// Imported by files of the first commit; nothing in it is used yet.
namespace Zaldetor.Scale.Parser
{
}
