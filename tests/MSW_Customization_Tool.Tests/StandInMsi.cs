using System;
using System.IO;
using System.Linq;

namespace MSW_Customization_Tool.Tests
{
    /// <summary>
    /// Writes a small installer in the Pahvant.MSI stand-in's file format into a temporary folder.
    /// </summary>
    internal sealed class StandInMsi : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "msw-" + Guid.NewGuid().ToString("N"));

        public StandInMsi()
        {
            Directory.CreateDirectory(Folder);
        }

        public string Write(string fileName, params string[] properties)
        {
            var path = Path.Combine(Folder, fileName);
            File.WriteAllLines(path, new[] { "# Pahvant.MSI stand-in database", "[Property]", "Property\tValue" }
                .Concat(properties)
                .Concat(new[] { "", "[Directory]", "Directory\tDirectory_Parent\tDefaultDir", "TARGETDIR\t\tSourceDir",
                    "ProgramFiles64Folder\tTARGETDIR\t.", "INSTALLDIR\tProgramFiles64Folder\tEvrania" }));
            return path;
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
