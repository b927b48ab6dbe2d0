using System.Runtime.CompilerServices;

// MsoServiceApi and MsoServiceInterceptorApi are internal: the service core binds them, Castle
// builds the class proxy of MsoServiceApi, and the tests join them as the core does.
[assembly: InternalsVisibleTo("Evrania.Services.Windows.Core")]
[assembly: InternalsVisibleTo("DynamicProxyGenAssembly2")]
[assembly: InternalsVisibleTo("Evrania.Services.Windows.CloudClient.Api.Tests")]
