/*
 * Extends ISecureStringRule with a delegate comparing two SecureString values; its bool? result
 * allows a third outcome besides true and false.
 */
using System;
using System.Security;

namespace Evrania.Services.Outlook.UI.Infrastructure.Extensions
{
    #region Interface

    #region public interface ISecureStringComparisonRule : ISecureStringRule

    public interface ISecureStringComparisonRule : ISecureStringRule
    {
        #region Properties

        Func<SecureString, SecureString, bool?> AreSecureStringEqual { get; }

        #endregion
    }

    #endregion

    #endregion
}
