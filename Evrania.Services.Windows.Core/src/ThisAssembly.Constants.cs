using System.CodeDom.Compiler;

namespace Evrania.Services.Windows.Core
{
	/// <summary>Defines version constants for the assembly.</summary>
	[GeneratedCode("GitInfo", "2.0.11+bf74f7e0c9b18073918add31c8cc4f5fb90f01c0")]
	internal sealed class ThisAssembly
	{
        /// <summary>
        /// The informational version of the assembly.
        /// </summary>
        internal const string AssemblyInformationalVersion = "7.10.1-DEV.133+b608da4646";

        /// <summary>
        /// The version of the assembly.
        /// </summary>
        internal const string AssemblyVersion = "7.10.0.0";

        /// <summary>
        /// The file version of the assembly.
        /// </summary>
        internal const string AssemblyFileVersion = "7.10.1.133";

        /// <summary>
        /// The public key of the assembly.
        /// </summary>
        internal const string PublicKey = "00240000048000009400000006020000002400005253413100040000010001008fe50e34bb1ca961df223e5c5cce8635cda2a44487393dbbc8f08cbd54ec17eca24db29346237a0f92317eef894b73c57e893700aefff182007a676fc0e5ff4bc224a1153e25c9a3183de7f37a8eb5197f89a67d365348d8f85d4d3d6ffda0344015bb27a8f67090dda769daf07d853ca3327951821cb55973c7831debfdd5cd";

        /// <summary>
        /// The public key token of the assembly.
        /// </summary>
        internal const string PublicKeyToken = "6bcc61dacb062332";

        /// <summary>
        /// The name of the assembly as defined in the project file.
        /// </summary>
        internal const string AssemblyName = "Evrania.Services.Windows.Core";

        /// <summary>
        /// The GIT commit id for the last commit to modify this assembly.
        /// </summary>
        internal const string GitCommitId = "b608da4646cf4c3d62a9f5553be7397932b282e6";

        /// <summary>
        /// The configuration the assembly was built with.
        /// </summary>
        internal const string AssemblyConfiguration = "Release";

        /// <summary>
        /// The root namespace the assembly was built with.
        /// </summary>
        internal const string RootNamespace = "Evrania.Services.Windows.Core";

        private ThisAssembly()
		{
		}
	}
}
