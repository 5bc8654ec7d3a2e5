using System.Runtime.CompilerServices;
using System.Text;

namespace Zaldetor
{
    /// <summary>
    /// Callers name Windows code pages (949, 1252, ...) as nLanguage; .NET knows them only once
    /// their provider is registered, which the library does when it loads.
    /// </summary>
    internal static class CodePages
    {
        [ModuleInitializer]
        internal static void Register()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// netstandard2.0 lacks this attribute; the compiler only needs it to exist.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
