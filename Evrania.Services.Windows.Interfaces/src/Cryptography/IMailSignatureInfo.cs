/*
 * Read-only description of a mail signature: issuer, signee, validity window and raw content
 * bytes.
 */
using System;
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data.Cryptography
{
    public interface IMailSignatureInfo
    {
        [DataMember]
        string Issuer { get; }

        [DataMember]
        string Signee { get; }

        /// <summary>
        /// ValidFrom and ValidUntil bound the period the signature's certificate details claim
        /// validity for.
        /// </summary>
        [DataMember]
        DateTime ValidFrom { get; }

        [DataMember]
        DateTime ValidUntil { get; }

        [DataMember]
        byte[] Content { get; }

        [DataMember]
        bool IsDecoded { get; }
    }
}
