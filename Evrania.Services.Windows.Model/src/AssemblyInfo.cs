using System.Runtime.CompilerServices;

// Internal types (contexts, repositories, Strings, the Large File Send classes) are used by the
// cloud client (010) and the service core (027); Castle's proxies of 010's classes see them too.
[assembly: InternalsVisibleTo("Evrania.Services.Windows.CloudClient.Api")]
[assembly: InternalsVisibleTo("Evrania.Services.Windows.Core")]
[assembly: InternalsVisibleTo("DynamicProxyGenAssembly2")]
[assembly: InternalsVisibleTo("Evrania.Services.Windows.Model.Tests")]
[assembly: InternalsVisibleTo("Evrania.Services.Windows.CloudClient.Api.Tests")]
[assembly: InternalsVisibleTo("Evrania.Services.Windows.Core.Tests")]
