/*
 * Wraps calls to a cloud mail service over two channels: a proxy (_cloudProxy) invoked inside an
 * OperationContextScope over the shared _context, and web clients that post hand-built JSON to API
 * v2 endpoints. Proxy results for bounces, password rules and trusted senders come back as out
 * parameters and are turned into model types, mostly through RawClassMapper. The feedback and
 * password-reset calls parse the reply as an ApiV2ResponseRaw envelope. In the reset calls, the
 * first error of the first failure becomes an error-only result; otherwise the first data item is
 * mapped. The validate, notification and confirmation reset calls each send a caller-supplied
 * token as "token" beside the email address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.Text;
using Evrania.Logging;
using Evrania.Services.Windows.CloudClient.Api.Data;
using Evrania.Services.Windows.CloudClient.Api.Data.Mapping;
using Evrania.Services.Windows.CloudClient.Api.Xdk;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Authentication;
using Evrania.Services.Windows.Model;

namespace Evrania.Services.Windows.CloudClient.Api
{
  /// <summary>
  ///   Creates request to MSO
  /// </summary>
  internal partial class MsoServiceApi : XdkClientBase, IMsoService, IDisposable
  {
    /// <summary>
    ///   Gets the bounced messages results
    /// </summary>
    /// <param name="emailAddress">the email address to get items for</param>
    /// <param name="pageSize">how many items to return from the service</param>
    /// <param name="nextPageToken">Token to take next page of items</param>
    /// <returns>
    ///   Returns the list of bounced messages.
    /// </returns>
    public virtual BouncedItemsResult GetBouncedMessages(string emailAddress, int pageSize, string nextPageToken)
    {
      // Runs the class's state check before the proxy is used.
      this.CheckState();
      
      // A null, empty or whitespace address falls back to _userName, so bounces are then fetched
      // for the signed-in account.
      if (string.IsNullOrWhiteSpace(emailAddress))
      {
        emailAddress = _userName;
      }

      BounceListItemRaw[] bounceListItemsRaw;
      NextPageMetadataRaw[] nextPageMetadatas;
      // The scope makes _context the current operation context for the proxy call inside it, and
      // restores the previous one on dispose.
      using (new OperationContextScope(_context))
      {
        _cloudProxy.GetBouncedMessages(Uri.EscapeDataString(emailAddress), pageSize, nextPageToken, out bounceListItemsRaw, out nextPageMetadatas);
      }
      
      NextPageMetadata nextPageMetadata = null;
      // Only the first metadata entry is used; a null or empty array leaves nextPageMetadata null
      // in the result.
      if (nextPageMetadatas != null && nextPageMetadatas.Any())
      {
        RawClassMapper<NextPageMetadataRaw, NextPageMetadata> mapper = new RawClassMapper<NextPageMetadataRaw, NextPageMetadata>(nextPageMetadatas.First());
        nextPageMetadata = mapper.Instance;
      }
      
      List<BounceListItem> bounceListItems = new List<BounceListItem>();
      RawClassMapper<BounceListItemRaw, BounceListItem> bounceListMapper = new RawClassMapper<BounceListItemRaw, BounceListItem>(bounceListItemsRaw);
      // A null raw array is tolerated here, so the result then holds an empty array rather than
      // null.
      if (bounceListMapper.Instances != null)
      {
        bounceListItems.AddRange(bounceListMapper.Instances);
      }

      return new BouncedItemsResult(bounceListItems.ToArray(), nextPageMetadata);
    }

    /// <summary>
    ///   Gets the password rules.
    /// </summary>
    /// <returns>
    ///   PasswordRulesModel
    /// </returns>
    public virtual PasswordRules GetPasswordRules()
    {
      this.CheckState();
      
      int minLength;
      bool hasNumberRule;
      bool hasUppercaseRule;
      bool hasLowercaseRule;
      bool hasSpecialCharacterRule;
      int maximumRepetitiveCharacters;
      bool hasRestrictedUsernameAdjacent;
      using (new OperationContextScope(_context))
      {
        // All seven rule values arrive as out parameters of one call and are passed in the same
        // order, unchanged, to the PasswordRules constructor.
        _cloudProxy.GetPasswordRules(out minLength, out hasNumberRule, out hasUppercaseRule, out hasLowercaseRule, out hasSpecialCharacterRule, out maximumRepetitiveCharacters, out hasRestrictedUsernameAdjacent);
      }

      return new PasswordRules(
        minLength,
        hasNumberRule,
        hasUppercaseRule,
        hasLowercaseRule,
        hasSpecialCharacterRule,
        maximumRepetitiveCharacters,
        hasRestrictedUsernameAdjacent);
    }

    /// <summary>
    ///   Gets the trusted senders.
    /// </summary>
    /// <param name="accountAddress">The account address.</param>
    /// <param name="startrow">The startrow.</param>
    /// <param name="limit">The limit.</param>
    /// <returns>List of managed sources</returns>
    public virtual IEnumerable<ManagedSource> GetTrustedSenders(string accountAddress, int startrow, int limit)
    {
      ManagedSourceRaw[] sourcesRaw;
      
      using (new OperationContextScope(_context))
      {
        // The total-count out parameter is discarded; only the rows are used.
        _cloudProxy.GetTrustedSenders(accountAddress, startrow, limit, out int _, out sourcesRaw);
      }

      // Returns null, not an empty sequence, when the proxy gives no array; Select is lazy, so new
      // ManagedSource objects are built each time the result is enumerated.
      return sourcesRaw?.Select(m => new ManagedSource(m.From, m.To, m.IsTrusted));
    }

    /// <summary>
    ///   Adds the trusted sender.
    /// </summary>
    /// <param name="emailAddress">The email address.</param>
    /// <param name="trustedEmail">The trusted email.</param>
    /// <returns>
    ///   Result to show how the process is done
    /// </returns>
    public virtual TrustedSenderResult AddTrustedSender(string emailAddress, string trustedEmail)
    {
      try
      {
        // A failed call with an HTTP error status and a known description prefix is turned into a
        // result value instead of an exception.
        using (new OperationContextScope(_context))
        {
          _cloudProxy.AddTrustedSender(Uri.EscapeDataString(emailAddress), trustedEmail);
        }
      }
      catch (Exception ex)
      {
        // The WebException is looked for on the exception itself or one InnerException level down;
        // deeper nesting is not searched.
        WebException wex = null;
        if (ex is WebException exception)
        {
          wex = exception;
        }
        else if (ex.InnerException is WebException innerWebException)
        {
          wex = innerWebException;
        }

        // Only an HttpWebResponse with a status other than OK is inspected; every other failure
        // reaches the rethrow.
        if (wex?.Response is HttpWebResponse wr && wr.StatusCode != HttpStatusCode.OK)
        {
          // The prefix match is case-insensitive under the current culture, e.g. a description
          // "0163 sender blocked by policy" yields SenderBlocked.
          if (wr.StatusDescription.StartsWith("0163 Sender Blocked", StringComparison.CurrentCultureIgnoreCase))
          {
            return TrustedSenderResult.SenderBlocked;
          }

          if (wr.StatusDescription.StartsWith("0014 Invalid Parameter", StringComparison.CurrentCultureIgnoreCase))
          {
            return TrustedSenderResult.SenderInvalid;
          }
        }

        // Rethrows the original exception with its stack trace for every case not mapped above.
        throw;
      }

      // Reached only when the proxy call returned without throwing.
      return TrustedSenderResult.Success;
    }

    /// <summary>
    ///   Removes the trusted sender.
    /// </summary>
    /// <param name="emailAddress">The email address.</param>
    /// <param name="trustedEmail">The trusted email.</param>
    /// <returns>
    ///   Result to show the status of the process
    /// </returns>
    public virtual TrustedSenderResult RemoveTrustedSender(string emailAddress, string trustedEmail)
    {
      using (new OperationContextScope(_context))
      {
        // Any exception from this call propagates to the caller; Success is returned whenever the
        // call completes.
        _cloudProxy.RemoveTrustedSender(Uri.EscapeDataString(emailAddress), trustedEmail);
      }

      return TrustedSenderResult.Success;
    }

    /// <summary>
    ///   Sends the user feedback.
    /// </summary>
    /// <param name="feedback">UserFeedback Data.</param>
    /// <returns>
    ///   Result to show the status of the sending.
    /// </returns>
    public virtual bool SendFeedback(UserFeedback feedback)
    {
      if (feedback == null)
      {
        throw new ArgumentNullException(nameof(feedback));
      }

      // A missing mailbox is filled from MailboxName, which changes the caller's feedback object.
      if (feedback.Mailbox == null)
      {
        feedback.Mailbox = this.MailboxName;
      }

      if (_log.IsDebugEnabled)
      {
        _log.Debug($"FBACK SendFeedback: Sending generic feedback for user {feedback.Mailbox}");
      }

      string requestData = null;
      ApiV2ResponseRaw<ApiV2FeedbackResponseRaw> item = null;
      try
      {
        // The client is built from the API binding for the current Token and the feedback path,
        // and the payload's JSON is sent as the request body.
        using (WebClientV2 webClient = WebClientFactory.GetWebClientV2(GetApiBinding(Token), "/api/user/feedback"))
        {
          var payload = new ApiV2FeedbackPayloadRaw(feedback);

          requestData = webClient.ExecuteRequest(payload.JsonPayload);
        }

        // The reply is parsed as an envelope: an error part is logged and ends in false, and a
        // data part yields the first item's Success, or false when there is no item.
        item = new ApiV2ResponseRaw<ApiV2FeedbackResponseRaw>(requestData);

        if (item.ApiErrorRaw != null)
        {
          if (_log.IsErrorEnabled)
          {
            _log.Error($"FBACK SendFeedback: Failed to send generic feedback. " + item.ApiErrorRaw?.Message);
          }
        }
        else if (item.Data != null)
        {
          List<ApiV2FeedbackResponseRaw> dataItems = item.Data.ToList();
          ApiV2FeedbackResponseRaw result = dataItems.FirstOrDefault();

          return result?.Success ?? false;
        }
      }
      catch (Exception e)
      {
        // Every exception from building, sending or parsing is logged and swallowed, so callers
        // see only false.
        if (_log.IsErrorEnabled)
        {
          _log.Error($"FBACK SendFeedback: Failed to send generic feedback. ", e);
        }
      }

      // Also reached when the envelope has neither an error nor data.
      return false;
    }

    #region Cloud Login Password Reset

    /// <summary>
    /// Starts the reset flow for an address; the URL is EndpointAddress with the path appended
    /// directly, with no separator inserted.
    /// </summary>
    public virtual RequestResetCloudPasswordResultData RequestCloudPasswordReset(string emailAddress)
    {
      if (string.IsNullOrWhiteSpace(emailAddress))
      {
        throw new ArgumentNullException(nameof(emailAddress));
      }

      string result;
      using (var client = WebClientFactory.GetWebClient(Encoding.UTF8, WebClientFactory.HeaderOptions.ApiV2))
      {
        // The body is built by hand; ToJsonString yields a quoted, escaped JSON literal, so an
        // address containing a quote cannot break the structure.
        result = client.UploadString($@"{EndpointAddress}api/login/reset-password/request", "{\"data\":[{\"emailAddress\":" + ToJsonString(emailAddress) + "}]}");
      }

      // A blank reply is raised here, before any parsing is tried.
      if (string.IsNullOrWhiteSpace(result))
      {
        throw new WebException("RequestCloudPasswordReset('" + emailAddress + "'): Web response is null.");
      }

      // GetApiResponse logs parse failures and returns null, which is turned into a WebException
      // just below.
      ApiV2ResponseRaw<RequestResetCloudPasswordResultDataRaw> response = this.GetApiResponse<ApiV2ResponseRaw<RequestResetCloudPasswordResultDataRaw>>(result);
      if (response == null)
      {
        throw new WebException("RequestCloudPasswordReset('" + emailAddress + "'): Could not deserialise result.");
      }

      // Only the first error of the first failure is reported; the result then carries only
      // ErrorCode and ErrorMessage.
      if (response?.Failures?.Any() == true && response.Failures?.First().Errors?.Any() == true)
      {
        ApiErrorRaw apiError = response.Failures.First().Errors.First();
        return new RequestResetCloudPasswordResultData
        {
          ErrorCode = apiError.Code,
          ErrorMessage = apiError.Message
        };
      }

      // Otherwise the first data item, or null when there is none, is handed to the mapper.
      var mapper = new RawClassMapper<RequestResetCloudPasswordResultDataRaw, RequestResetCloudPasswordResultData>(response?.Data?.FirstOrDefault());
      return mapper.Instance;
    }

    /// <summary>
    /// Serializes the value as a JSON string literal with quotes and escaping, e.g. ab becomes
    /// "ab"; null is written as an empty string, giving two quote characters.
    /// </summary>
    private static string ToJsonString(string value)
    {
      var serializer = new DataContractJsonSerializer(typeof(string));
      using (var stream = new MemoryStream())
      {
        serializer.WriteObject(stream, value ?? string.Empty);
        return Encoding.UTF8.GetString(stream.ToArray());
      }
    }

    /// <summary>
    /// Deserializes UTF-8 text into T; any exception, including one from null data, is logged and
    /// yields null, and a value of another type also yields null through the as cast.
    /// </summary>
    private T GetApiResponse<T>(string data) where T : class
    {
      try
      {
        var serializer = new DataContractJsonSerializer(typeof(T));
        var response = serializer.ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(data))) as T;

        return response;
      }
      catch (Exception ex)
      {
        if (_log.IsErrorEnabled)
        {
          _log.Error("Failed to deserialize API V2 the response. ", ex);
        }
      }

      return null;
    }

    /// <summary>
    /// Requires a non-blank address, token and captcha answer; the token is sent under the key
    /// "token" and the answer under "captcha".
    /// </summary>
    public virtual ValidateCaptchaResetCloudPasswordResultData ValidateCaptchaCloudPasswordReset(string emailAddress, string prevToken, string captcha)
    {
      if (string.IsNullOrWhiteSpace(emailAddress))
      {
        throw new ArgumentNullException(nameof(emailAddress));
      }

      if (string.IsNullOrWhiteSpace(prevToken))
      {
        throw new ArgumentNullException(nameof(prevToken));
      }

      if (string.IsNullOrWhiteSpace(captcha))
      {
        throw new ArgumentNullException(nameof(captcha));
      }

      string result;
      using (var client = WebClientFactory.GetWebClient(Encoding.UTF8, WebClientFactory.HeaderOptions.ApiV2))
      {
        result = client.UploadString($@"{EndpointAddress}api/login/reset-password/validate-captcha-response", "{\"data\":[{\"emailAddress\":" + ToJsonString(emailAddress) + ",\"captcha\":" + ToJsonString(captcha) + ",\"token\":" + ToJsonString(prevToken) + "}]}");
      }

      if (string.IsNullOrWhiteSpace(result))
      {
        throw new WebException("ValidateCaptchaCloudPasswordReset('" + emailAddress + "'): Web response is null.");
      }

      ApiV2ResponseRaw<ValidateCaptchaResetCloudPasswordResultDataRaw> response = this.GetApiResponse<ApiV2ResponseRaw<ValidateCaptchaResetCloudPasswordResultDataRaw>>(result);
      if (response == null)
      {
        throw new WebException("ValidateCaptchaCloudPasswordReset('" + emailAddress + "'): Could not deserialise result.");
      }

      if (response.Failures?.Any() == true && response.Failures?.First().Errors?.Any() == true)
      {
        ApiErrorRaw apiError = response.Failures.First().Errors.First();
        return new ValidateCaptchaResetCloudPasswordResultData
        {
          ErrorCode = apiError.Code,
          ErrorMessage = apiError.Message
        };
      }

      var mapper = new RawClassMapper<ValidateCaptchaResetCloudPasswordResultDataRaw, ValidateCaptchaResetCloudPasswordResultData>(response.Data?.FirstOrDefault());
      return mapper.Instance;
    }

    /// <summary>
    /// passwordResetOption is not checked, so null is sent as an empty notificationType string.
    /// </summary>
    public virtual SendNotificationResetPasswordResultData SendNotificationResetCloudPassword(string emailAddress, string prevToken, string passwordResetOption)
    {
      if (string.IsNullOrWhiteSpace(emailAddress))
      {
        throw new ArgumentNullException(nameof(emailAddress));
      }

      if (string.IsNullOrWhiteSpace(prevToken))
      {
        throw new ArgumentNullException(nameof(prevToken));
      }

      string result;
      using (var client = WebClientFactory.GetWebClient(Encoding.UTF8, WebClientFactory.HeaderOptions.ApiV2))
      {
        result = client.UploadString($@"{EndpointAddress}api/login/reset-password/send-notification", "{\"data\":[{\"emailAddress\":" + ToJsonString(emailAddress) + ",\"notificationType\":" + ToJsonString(passwordResetOption) + ",\"token\":" + ToJsonString(prevToken) + "}]}");
      }

      // There is no blank-reply check before parsing, so an empty or null reply fails to parse and
      // surfaces as the deserialise WebException below.
      ApiV2ResponseRaw<SendNotificationResetPasswordResultDataRaw> response = this.GetApiResponse<ApiV2ResponseRaw<SendNotificationResetPasswordResultDataRaw>>(result);
      if (response == null)
      {
        throw new WebException("SendNotificationResetCloudPassword('" + emailAddress + "'): Could not deserialise result.");
      }

      if (response?.Failures?.Any() == true && response.Failures?.First().Errors?.Any() == true)
      {
        ApiErrorRaw apiError = response.Failures.First().Errors.First();
        // The result holds only the error fields.
        return new SendNotificationResetPasswordResultData(null)
        {
          ErrorCode = apiError.Code,
          ErrorMessage = apiError.Message
        };
      }

      var mapper = new RawClassMapper<SendNotificationResetPasswordResultDataRaw, SendNotificationResetPasswordResultData>(response?.Data?.FirstOrDefault());
      return mapper.Instance;
    }

    /// <summary>
    /// Requires a non-blank address, token and reset code; the code is sent under "resetCode" next
    /// to the token.
    /// </summary>
    public virtual SendConfirmationResetCloudPasswordResultData SendConfirmationResetCloudPassword(string emailAddress, string prevToken, string resetCode)
    {
      if (string.IsNullOrWhiteSpace(emailAddress))
      {
        throw new ArgumentNullException(nameof(emailAddress));
      }

      if (string.IsNullOrWhiteSpace(prevToken))
      {
        throw new ArgumentNullException(nameof(prevToken));
      }

      if (string.IsNullOrWhiteSpace(resetCode))
      {
        throw new ArgumentNullException(nameof(resetCode));
      }

      string result;
      using (var client = WebClientFactory.GetWebClient(Encoding.UTF8, WebClientFactory.HeaderOptions.ApiV2))
      {
        result = client.UploadString($@"{EndpointAddress}api/login/reset-password/send-confirmation", "{\"data\":[{\"emailAddress\":" + ToJsonString(emailAddress) + ",\"resetCode\":" + ToJsonString(resetCode) + ",\"token\":" + ToJsonString(prevToken) + "}]}");
      }

      // As in the notification call, an empty reply reaches the parser and ends in the deserialise
      // WebException.
      ApiV2ResponseRaw<SendConfirmationResetCloudPasswordResultDataRaw> response = this.GetApiResponse<ApiV2ResponseRaw<SendConfirmationResetCloudPasswordResultDataRaw>>(result);
      if (response == null)
      {
        throw new WebException("SendConfirmationResetCloudPassword('" + emailAddress + "'): Could not deserialise result.");
      }

      if (response.Failures?.Any() == true && response.Failures?.First().Errors?.Any() == true)
      {
        ApiErrorRaw apiError = response.Failures.First().Errors.First();
        // Both constructor arguments are null; only the two error fields are set.
        return new SendConfirmationResetCloudPasswordResultData(null, null)
        {
          ErrorCode = apiError.Code,
          ErrorMessage = apiError.Message
        };
      }

      // The first data item, or null when there is none, is mapped into the returned result.
      var mapper = new RawClassMapper<SendConfirmationResetCloudPasswordResultDataRaw, SendConfirmationResetCloudPasswordResultData>(response?.Data?.FirstOrDefault());
      return mapper.Instance;
    }

    #endregion Cloud Login Password Reset
  }
}
