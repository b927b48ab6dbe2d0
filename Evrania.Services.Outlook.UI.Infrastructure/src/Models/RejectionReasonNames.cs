/*
 * Fixed reasons a reviewer can choose from when rejecting a message, written as upper-case code
 * names.
 */
namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    public enum RejectionReasonNames
    {
        INAPPROPRIATE_COMMUNICATION,
        MESSAGE_CONTAINS_CONFIDENTIAL_INFORMATION,
        MESSAGE_CONTAINS_UNDESIRABLE_CONTENT,
        MESSAGE_GOES_AGAINST_EMAIL_POLICIES,
        REVIEWER_DISAPPROVES_OF_CONTENT
    }
}
