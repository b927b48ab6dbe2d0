// Stand-in for Xceed Zip for .NET 5.8: the assembly's version comes from the library's own build constants (008 _XceedVersionInfo).
using System.Reflection;

[assembly: AssemblyVersion(_XceedVersionInfo.Version)]
[assembly: AssemblyFileVersion(_XceedVersionInfo.Version)]
