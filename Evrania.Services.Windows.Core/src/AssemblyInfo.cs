using System.Runtime.CompilerServices;

// The service core's classes are internal; its tests build them as the service does.
[assembly: InternalsVisibleTo("Evrania.Services.Windows.Core.Tests")]
