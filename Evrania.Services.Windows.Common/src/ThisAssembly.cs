/// <summary>
/// Holds build metadata for this assembly as internal compile-time string constants: the assembly,
/// file and informational versions, the assembly name, the build configuration, a source commit
/// identifier, a public key with its token, and the root namespace. The private constructor keeps
/// the class from being instantiated, so its values are only read as static constants, such as
/// ThisAssembly.AssemblyName.
/// </summary>
internal sealed class ThisAssembly {
    // Version information for an assembly consists of the following four values:
    //
    //      Major Version
    //      Minor Version 
    //      Build Number
    //      Revision
    //
    internal const string AssemblyVersion = "7.10.0.0";
    internal const string AssemblyFileVersion = "7.10.1.133";
    internal const string AssemblyInformationalVersion = "7.10.1-DEV.133+b608da4646";
    internal const string AssemblyName = "Evrania.Services.Windows.Common";
    internal const string AssemblyConfiguration = "Release";

    internal const string GitCommitId = "b608da4646cf4c3d62a9f5553be7397932b282e6";

    internal const string PublicKey = "00240000048000009400000006020000002400005253413100040000010001008fe50e34bb1ca961df223e5c5cce8635cda2a44487393dbbc8f08cbd54ec17eca24db29346237a0f92317eef894b73c57e893700aefff182007a676fc0e5ff4bc224a1153e25c9a3183de7f37a8eb5197f89a67d365348d8f85d4d3d6ffda0344015bb27a8f67090dda769daf07d853ca3327951821cb55973c7831debfdd5cd";
    internal const string PublicKeyToken = "6bcc61dacb062332";
    internal const string RootNamespace = "Evrania.Services.Windows.Common";

    private ThisAssembly() {
    }
}
