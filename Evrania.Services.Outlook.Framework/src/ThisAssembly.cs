using System.Linq;
using System.Reflection;

/// <summary>
///   Contains assembly metadata generated from the Git repository and build system.
/// </summary>
internal sealed class ThisAssembly
{
    /// <summary>
    ///   Assembly version: 7.10.0.0
    /// </summary>
    internal const string AssemblyVersion = "7.10.0.0";

    /// <summary>
    ///   Assembly file version: 7.10.1.133
    /// </summary>
    internal const string AssemblyFileVersion = "7.10.1.133";

    /// <summary>
    ///  Full assembly version: 7.10.1-DEV.133+b608da4646
    /// </summary>
    internal const string AssemblyInformationalVersion = "7.10.1-DEV.133+b608da4646";

    /// <summary>
    ///  Assembly name: Evrania.Services.Outlook.Framework
    /// </summary>
    internal const string AssemblyName = "Evrania.Services.Outlook.Framework";

    /// <summary>
    ///  Assembly configuration: Release
    /// </summary>
    internal const string AssemblyConfiguration = "Release";

    /// <summary>
    /// Current Git commit SHA-1 hash.
    /// </summary>
    internal const string GitCommitId = "b608da4646cf4c3d62a9f5553be7397932b282e6";

    /// <summary>
    ///  Public key used to sign the assembly.
    /// </summary>
    internal const string PublicKey = "00240000048000009400000006020000002400005253413100040000010001008fe50e34bb1ca961df223e5c5cce8635cda2a44487393dbbc8f08cbd54ec17eca24db29346237a0f92317eef894b73c57e893700aefff182007a676fc0e5ff4bc224a1153e25c9a3183de7f37a8eb5197f89a67d365348d8f85d4d3d6ffda0344015bb27a8f67090dda769daf07d853ca3327951821cb55973c7831debfdd5cd";

    /// <summary>
    ///  Public key token: 6bcc61dacb062332
    /// </summary>
    internal const string PublicKeyToken = "6bcc61dacb062332";

    /// <summary>
    ///  Root namespace: Evrania.Services.Outlook.Framework
    /// </summary>
    internal const string RootNamespace = "Evrania.Services.Outlook.Framework";

    /// <summary>
    /// Declared without an access modifier, so this constructor is private; with the class sealed,
    /// no instance can be created and every value is read as a constant through the type name.
    /// Because these are const fields, their values are copied into each place that reads them when
    /// that code is compiled, so a changed value takes effect only after the reading code is
    /// rebuilt.
    /// </summary>
    ThisAssembly()
    {
    }
}
