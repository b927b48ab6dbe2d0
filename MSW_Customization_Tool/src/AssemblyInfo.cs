using System.Runtime.CompilerServices;

// The tests reach the tool's internal settings writers and validation rules.
[assembly: InternalsVisibleTo("MSW_Customization_Tool.Tests")]
