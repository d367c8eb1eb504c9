using System.Runtime.CompilerServices;
using System.Text;

namespace LibsTests
{
    // the FTP library's HTTP client encodes with code page 1252, which .NET serves only through
    // the code-pages provider; the program registers it at its start, the tests here
    internal static class CodePagesRegistration
    {
        [ModuleInitializer]
        internal static void Register()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }
    }
}
