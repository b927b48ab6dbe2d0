/*
 * Extends ISecureStringRule with a delegate that checks a single SecureString and returns a
 * nullable result, unlike ISecureStringComparisonRule, which takes two.
 */
using System;
using System.Security;
using Evrania.Services.Outlook.Extension;

namespace Evrania.Services.Outlook.UI.Infrastructure.Extensions
{
    #region Interface

    #region public interface ISecureStringValidationRule : ISecureStringRule

    public interface ISecureStringValidationRule : ISecureStringRule
    {
        #region Properties

        Func<SecureString, bool?> IsSecureStringValid { get; }

        #endregion
    }

    #endregion

    #endregion
}
