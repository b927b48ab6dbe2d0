using System.Runtime.CompilerServices;

// DataProtection is internal; the service core, its model, the customisation tool, Smart Compose (its stored
// settings) and the tests call it.
[assembly: InternalsVisibleTo("Evrania.Services.Windows.Core")]
[assembly: InternalsVisibleTo("Evrania.Services.Windows.Model")]
[assembly: InternalsVisibleTo("MSW_Customization_Tool")]
[assembly: InternalsVisibleTo("Evrania.Services.Windows.Common.Tests")]
[assembly: InternalsVisibleTo("Evrania.Services.Outlook.SmartCompose")]
