/*
 * Creates or removes one Outlook receive rule in the profile's default store. The rule moves
 * incoming messages whose headers contain a set text into a "Suspicious Messages" subfolder under
 * PadeaRootFolder. AddRule and DeleteRule dispatch on the rule type; values other than
 * MoveSuspiciousMessageToFolderRule do nothing. Creating is a no-op when a rule with that name
 * already exists, and an existing rule's settings are not rewritten. Errors are logged rather than
 * thrown, and every COM object fetched is released in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using AddinExpress.MSO;
using Evrania.Logging;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Framework.OOM;
using Evrania.Services.Outlook.UI.Infrastructure;
using OfficeInterop = Microsoft.Office.Interop.Outlook;

namespace Evrania.Services.Outlook.Ttp
{
    /// <summary>
    /// Introduced to isolate code that creates or removes an Outlook rule for TTP.
    /// Should only be used to create or remove a rule.
    /// </summary>
    public sealed partial class SafeTtpRules
    {
        private readonly ILog _log;

        /// <summary>
        /// Both lookup and removal use this name, so changing it would leave a rule created under
        /// the old name unfound and not removed.
        /// </summary>
        private const string MoveSuspiciousMessageToFolderRuleName = "Evrania-MFO-MoveSuspiciousIncomingMessages";

        /// <summary>
        /// A null profile is rejected at once because every rule operation needs its default store.
        /// </summary>
        public SafeTtpRules(OutlookProfile outlookProfile)
        {
            _log = Log.Default.GetLogger<SafeTtpRules>();
            if (outlookProfile == null)
            {
                throw new ArgumentNullException(nameof(outlookProfile));
            }

            _outlookProfile = outlookProfile;
        }

        /// <summary>
        /// Adds a rule as per the rule type.
        /// </summary>
        /// <param name="safeTtpRuleType">
        /// The type of rule to be created.
        /// </param>
        public void AddRule(SafeTtpRuleType safeTtpRuleType)
        {
            // No other rule type has a case, so any other value returns without doing anything.
            // DeleteRule behaves the same way.
            switch (safeTtpRuleType)
            {
                case SafeTtpRuleType.MoveSuspiciousMessageToFolderRule:
                    CreateMoveSuspiciousMessageToFolderRule();
                    break;
            }
        }

        /// <summary>
        /// Deletes a rule as per the rule type.
        /// </summary>
        /// <param name="safeTtpRuleType">
        /// The type of rule to be deleted.
        /// </param>
        public void DeleteRule(SafeTtpRuleType safeTtpRuleType)
        {
            switch (safeTtpRuleType)
            {
                case SafeTtpRuleType.MoveSuspiciousMessageToFolderRule:
                    DeleteMoveSuspiciousMessageToFolderRule();
                    break;
            }
        }

        /// <summary>
        /// Deletes the Evrania rule responsible of moving the suspicious
        /// emails into the Suspicious Message subfolder.
        /// </summary>
        private void DeleteMoveSuspiciousMessageToFolderRule()
        {
            OfficeInterop.Rules rules = null;
            try
            {
                rules = _outlookProfile.DefaultStore.GetRules();
                // The collection must be saved after Remove for the deletion to reach the store.
                // Any failure, including in Remove, is logged, and the collection is still
                // released.
                rules.Remove(MoveSuspiciousMessageToFolderRuleName);
                rules.Save();
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error($"DeleteMoveSuspiciousMessageToFolderRule: Failed to delete rule <{MoveSuspiciousMessageToFolderRuleName}>", ex);
                }
            }
            finally
            {
                ComObj<OfficeInterop.Rules>.SafeRelease(rules, false);
            }
        }

        /// <summary>
        /// Create new custom rule <see cref="MoveSuspiciousMessageToFolderRuleName"/> that moves
        /// the suspicious msg to the Suspicious Message subfolder.
        /// </summary>
        private void CreateMoveSuspiciousMessageToFolderRule()
        {
            OfficeInterop.Rule moveSuspiciousMessageToFolderRule = null;
            OfficeInterop.Rules rules = null;
            OfficeInterop.RuleConditions ruleConditions = null;
            OfficeInterop.TextRuleCondition textRuleCondition = null;
            OfficeInterop.RuleActions ruleActions = null;
            OfficeInterop.MoveOrCopyRuleAction moveToFolderRuleAction = null;
            OfficeInterop.MAPIFolder targetFolder = null;

            try
            {
                rules = _outlookProfile.DefaultStore.GetRules();
                using (var padeaRootFolder = _outlookProfile.PadeaRootFolder)
                {
                    try
                    {
                        // A COMException from the indexer is treated as "no rule with this name",
                        // so the code falls through to create one.
                        moveSuspiciousMessageToFolderRule = rules[MoveSuspiciousMessageToFolderRuleName];
                    }
                    catch (COMException cx)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug($@"CreateMoveSuspiciousMessageToFolderRule: Failed to get existing rule ""Evrania-MFO-MoveSuspiciousIncomingMessages"". A new rule will be created. {cx.Message}");
                        }
                    }
                    catch (Exception ex)
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("CreateMoveSuspiciousMessageToFolderRule: Failed to get outlook rules. ", ex);
                        }
                    }

                    if (moveSuspiciousMessageToFolderRule == null)
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug($@"CreateMoveSuspiciousMessageToFolderRule: Creating new outlook server rule ""Evrania-MFO-MoveSuspiciousIncomingMessages"" for the current user profile.");
                        }

                        moveSuspiciousMessageToFolderRule = rules.Create(MoveSuspiciousMessageToFolderRuleName, OfficeInterop.OlRuleType.olRuleReceive);
                    }
                    else
                    {
                        if (_log.IsDebugEnabled)
                        {
                            _log.Debug($@"CreateMoveSuspiciousMessageToFolderRule: Server rule ""Evrania-MFO-MoveSuspiciousIncomingMessages"" already exists.");
                        }
                        // The early return is inside the try, so the finally block still releases
                        // the rule and the collection.
                        return;
                    }

                    ruleConditions = moveSuspiciousMessageToFolderRule.Conditions;
                    textRuleCondition = ruleConditions.MessageHeader;
                    textRuleCondition.Enabled = true;
                    // The condition matches this exact header text, so only messages whose headers
                    // contain it are moved.
                    textRuleCondition.Text = new[] {"X-Evrania-Impersonation-Protect: suspicious;"};

                    ruleActions = moveSuspiciousMessageToFolderRule.Actions;
                    moveToFolderRuleAction = ruleActions.MoveToFolder;
                    targetFolder = padeaRootFolder.CreateSubfolder("Suspicious Messages");
                    if (targetFolder == null)
                    {
                        // When no folder is returned, the method leaves before rules.Save, so the
                        // newly created rule is not saved.
                        return;
                    }

                    moveToFolderRuleAction.Enabled = true;
                    moveToFolderRuleAction.Folder = targetFolder;
                    // Saving after the action and folder are set stores the complete rule in one
                    // step.
                    rules.Save();
                }
            }
            catch (COMException cx)
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug($@"CreateMoveSuspiciousMessageToFolderRule: Failed to create new rule ""Evrania-MFO-MoveSuspiciousIncomingMessages"". {cx.Message}");
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("CreateMoveSuspiciousMessageToFolderRule: Failed to create new rule.", ex);
                }
            }
            finally
            {
                // Objects are released roughly in reverse order of acquisition. Each call is given
                // whatever was assigned, including null when a step was never reached.
                ComObj<OfficeInterop.MAPIFolder>.SafeRelease(targetFolder, false);
                ComObj<OfficeInterop.MoveOrCopyRuleAction>.SafeRelease(moveToFolderRuleAction, false);
                ComObj<OfficeInterop.RuleActions>.SafeRelease(ruleActions, false);
                ComObj<OfficeInterop.TextRuleCondition>.SafeRelease(textRuleCondition, false);
                ComObj<OfficeInterop.RuleConditions>.SafeRelease(ruleConditions, false);
                ComObj<OfficeInterop.Rule>.SafeRelease(moveSuspiciousMessageToFolderRule, false);
                ComObj<OfficeInterop.Rules>.SafeRelease(rules, false);
            }
        }
    }
}
