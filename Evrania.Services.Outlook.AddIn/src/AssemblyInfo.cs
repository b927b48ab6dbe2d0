using System.Runtime.CompilerServices;

// The add-in's tests start the add-in application and read its internal state (lifecycle, capabilities).
[assembly: InternalsVisibleTo("Evrania.Services.Outlook.AddIn.Tests")]
