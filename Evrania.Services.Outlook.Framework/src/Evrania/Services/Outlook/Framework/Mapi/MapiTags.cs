using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

namespace Evrania.Services.Outlook.Framework.Mapi
{
    [GeneratedCode("Jordan's Hands", "28")]
    public static class MapiTags
    {
        public const long PidFolderMin = 0x6638L;

        public const int VerbResultForwardedMail = 0x00000106;
        public const int VerbResultRepliedMail = 0x00000105;

        #region Tags

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ACKNOWLEDGEMENT_MODE = new PropTag(MapiType.PT_LONG, 0x1);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ALTERNATE_RECIPIENT_ALLOWED = new PropTag(MapiType.PT_BOOLEAN, 0x2);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_AUTHORIZING_USERS = new PropTag(MapiType.PT_BINARY, 0x3);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_AUTO_FORWARD_COMMENT = new PropTag(MapiType.PT_UNICODE, 0x4);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_AUTO_FORWARD_COMMENT_W = new PropTag(MapiType.PT_UNICODE, 0x4);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_AUTO_FORWARD_COMMENT_A = new PropTag(MapiType.PT_STRING8, 0x4);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_AUTO_FORWARDED = new PropTag(MapiType.PT_BOOLEAN, 0x5);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTENT_CONFIDENTIALITY_ALGORITHM_ID = new PropTag(MapiType.PT_BINARY, 0x6);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTENT_CORRELATOR = new PropTag(MapiType.PT_BINARY, 0x7);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTENT_IDENTIFIER = new PropTag(MapiType.PT_UNICODE, 0x8);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTENT_IDENTIFIER_W = new PropTag(MapiType.PT_UNICODE, 0x8);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTENT_IDENTIFIER_A = new PropTag(MapiType.PT_STRING8, 0x8);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTENT_LENGTH = new PropTag(MapiType.PT_LONG, 0x9);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTENT_RETURN_REQUESTED = new PropTag(MapiType.PT_BOOLEAN, 0xA);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONVERSATION_KEY = new PropTag(MapiType.PT_BINARY, 0xB);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONVERSION_EITS = new PropTag(MapiType.PT_BINARY, 0xC);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONVERSION_WITH_LOSS_PROHIBITED = new PropTag(MapiType.PT_BOOLEAN, 0xD);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONVERTED_EITS = new PropTag(MapiType.PT_BINARY, 0xE);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DEFERRED_DELIVERY_TIME = new PropTag(MapiType.PT_SYSTIME, 0xF);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DELIVER_TIME = new PropTag(MapiType.PT_SYSTIME, 0x10);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISCARD_REASON = new PropTag(MapiType.PT_LONG, 0x11);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISCLOSURE_OF_RECIPIENTS = new PropTag(MapiType.PT_BOOLEAN, 0x12);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DL_EXPANSION_HISTORY = new PropTag(MapiType.PT_BINARY, 0x13);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DL_EXPANSION_PROHIBITED = new PropTag(MapiType.PT_BOOLEAN, 0x14);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_EXPIRY_TIME = new PropTag(MapiType.PT_SYSTIME, 0x15);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_IMPLICIT_CONVERSION_PROHIBITED = new PropTag(MapiType.PT_BOOLEAN, 0x16);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_IMPORTANCE = new PropTag(MapiType.PT_LONG, 0x17);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_IPM_ID = new PropTag(MapiType.PT_BINARY, 0x18);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_LATEST_DELIVERY_TIME = new PropTag(MapiType.PT_SYSTIME, 0x19);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MESSAGE_CLASS = new PropTag(MapiType.PT_UNICODE, 0x1A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MESSAGE_CLASS_W = new PropTag(MapiType.PT_UNICODE, 0x1A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MESSAGE_CLASS_A = new PropTag(MapiType.PT_STRING8, 0x1A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MESSAGE_DELIVERY_ID = new PropTag(MapiType.PT_BINARY, 0x1B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MESSAGE_SECURITY_LABEL = new PropTag(MapiType.PT_BINARY, 0x1E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OBSOLETED_IPMS = new PropTag(MapiType.PT_BINARY, 0x1F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINALLY_INTENDED_RECIPIENT_NAME = new PropTag(MapiType.PT_BINARY, 0x20);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_EITS = new PropTag(MapiType.PT_BINARY, 0x21);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINATOR_CERTIFICATE = new PropTag(MapiType.PT_BINARY, 0x22);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINATOR_DELIVERY_REPORT_REQUESTED = new PropTag(MapiType.PT_BOOLEAN, 0x23);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINATOR_RETURN_ADDRESS = new PropTag(MapiType.PT_BINARY, 0x24);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PARENT_KEY = new PropTag(MapiType.PT_BINARY, 0x25);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PRIORITY = new PropTag(MapiType.PT_LONG, 0x26);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGIN_CHECK = new PropTag(MapiType.PT_BINARY, 0x27);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PROOF_OF_SUBMISSION_REQUESTED = new PropTag(MapiType.PT_BOOLEAN, 0x28);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_READ_RECEIPT_REQUESTED = new PropTag(MapiType.PT_BOOLEAN, 0x29);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECEIPT_TIME = new PropTag(MapiType.PT_SYSTIME, 0x2A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECIPIENT_REASSIGNMENT_PROHIBITED = new PropTag(MapiType.PT_BOOLEAN, 0x2B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REDIRECTION_HISTORY = new PropTag(MapiType.PT_BINARY, 0x2C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RELATED_IPMS = new PropTag(MapiType.PT_BINARY, 0x2D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENSITIVITY = new PropTag(MapiType.PT_LONG, 0x2E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_LANGUAGES = new PropTag(MapiType.PT_UNICODE, 0x2F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_LANGUAGES_W = new PropTag(MapiType.PT_UNICODE, 0x2F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_LANGUAGES_A = new PropTag(MapiType.PT_STRING8, 0x2F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REPLY_TIME = new PropTag(MapiType.PT_SYSTIME, 0x30);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REPORT_TAG = new PropTag(MapiType.PT_BINARY, 0x31);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REPORT_TIME = new PropTag(MapiType.PT_SYSTIME, 0x32);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RETURNED_IPM = new PropTag(MapiType.PT_BOOLEAN, 0x33);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SECURITY = new PropTag(MapiType.PT_LONG, 0x34);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_INCOMPLETE_COPY = new PropTag(MapiType.PT_BOOLEAN, 0x35);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENSITIVITY = new PropTag(MapiType.PT_LONG, 0x36);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SUBJECT = new PropTag(MapiType.PT_UNICODE, 0x37);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SUBJECT_W = new PropTag(MapiType.PT_UNICODE, 0x37);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SUBJECT_A = new PropTag(MapiType.PT_STRING8, 0x37);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SUBJECT_IPM = new PropTag(MapiType.PT_BINARY, 0x38);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CLIENT_SUBMIT_TIME = new PropTag(MapiType.PT_SYSTIME, 0x39);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REPORT_NAME = new PropTag(MapiType.PT_UNICODE, 0x3A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REPORT_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x3A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REPORT_NAME_A = new PropTag(MapiType.PT_STRING8, 0x3A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENT_REPRESENTING_SEARCH_KEY = new PropTag(MapiType.PT_BINARY, 0x3B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_X400_CONTENT_TYPE = new PropTag(MapiType.PT_BINARY, 0x3C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SUBJECT_PREFIX = new PropTag(MapiType.PT_UNICODE, 0x3D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SUBJECT_PREFIX_W = new PropTag(MapiType.PT_UNICODE, 0x3D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SUBJECT_PREFIX_A = new PropTag(MapiType.PT_STRING8, 0x3D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_NON_RECEIPT_REASON = new PropTag(MapiType.PT_LONG, 0x3E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECEIVED_BY_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x3F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECEIVED_BY_NAME = new PropTag(MapiType.PT_UNICODE, 0x40);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECEIVED_BY_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x40);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECEIVED_BY_NAME_A = new PropTag(MapiType.PT_STRING8, 0x40);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENT_REPRESENTING_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x41);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENT_REPRESENTING_NAME = new PropTag(MapiType.PT_UNICODE, 0x42);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENT_REPRESENTING_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x42);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENT_REPRESENTING_NAME_A = new PropTag(MapiType.PT_STRING8, 0x42);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RCVD_REPRESENTING_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x43);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RCVD_REPRESENTING_NAME = new PropTag(MapiType.PT_UNICODE, 0x44);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RCVD_REPRESENTING_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x44);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RCVD_REPRESENTING_NAME_A = new PropTag(MapiType.PT_STRING8, 0x44);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REPORT_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x45);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_READ_RECEIPT_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x46);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MESSAGE_SUBMISSION_ID = new PropTag(MapiType.PT_BINARY, 0x47);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PROVIDER_SUBMIT_TIME = new PropTag(MapiType.PT_SYSTIME, 0x48);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SUBJECT = new PropTag(MapiType.PT_UNICODE, 0x49);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SUBJECT_W = new PropTag(MapiType.PT_UNICODE, 0x49);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SUBJECT_A = new PropTag(MapiType.PT_STRING8, 0x49);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISC_VAL = new PropTag(MapiType.PT_BOOLEAN, 0x4A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIG_MESSAGE_CLASS = new PropTag(MapiType.PT_UNICODE, 0x4B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIG_MESSAGE_CLASS_W = new PropTag(MapiType.PT_UNICODE, 0x4B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIG_MESSAGE_CLASS_A = new PropTag(MapiType.PT_STRING8, 0x4B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_AUTHOR_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x4C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_AUTHOR_NAME = new PropTag(MapiType.PT_UNICODE, 0x4D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_AUTHOR_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x4D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_AUTHOR_NAME_A = new PropTag(MapiType.PT_STRING8, 0x4D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SUBMIT_TIME = new PropTag(MapiType.PT_SYSTIME, 0x4E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REPLY_RECIPIENT_ENTRIES = new PropTag(MapiType.PT_BINARY, 0x4F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REPLY_RECIPIENT_NAMES = new PropTag(MapiType.PT_UNICODE, 0x50);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REPLY_RECIPIENT_NAMES_W = new PropTag(MapiType.PT_UNICODE, 0x50);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REPLY_RECIPIENT_NAMES_A = new PropTag(MapiType.PT_STRING8, 0x50);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECEIVED_BY_SEARCH_KEY = new PropTag(MapiType.PT_BINARY, 0x51);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RCVD_REPRESENTING_SEARCH_KEY = new PropTag(MapiType.PT_BINARY, 0x52);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_READ_RECEIPT_SEARCH_KEY = new PropTag(MapiType.PT_BINARY, 0x53);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REPORT_SEARCH_KEY = new PropTag(MapiType.PT_BINARY, 0x54);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_DELIVERY_TIME = new PropTag(MapiType.PT_SYSTIME, 0x55);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_AUTHOR_SEARCH_KEY = new PropTag(MapiType.PT_BINARY, 0x56);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MESSAGE_TO_ME = new PropTag(MapiType.PT_BOOLEAN, 0x57);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MESSAGE_CC_ME = new PropTag(MapiType.PT_BOOLEAN, 0x58);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MESSAGE_RECIP_ME = new PropTag(MapiType.PT_BOOLEAN, 0x59);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENDER_NAME = new PropTag(MapiType.PT_UNICODE, 0x5A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENDER_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x5A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENDER_NAME_A = new PropTag(MapiType.PT_STRING8, 0x5A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENDER_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x5B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENDER_SEARCH_KEY = new PropTag(MapiType.PT_BINARY, 0x5C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENT_REPRESENTING_NAME = new PropTag(MapiType.PT_UNICODE, 0x5D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENT_REPRESENTING_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x5D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENT_REPRESENTING_NAME_A = new PropTag(MapiType.PT_STRING8, 0x5D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENT_REPRESENTING_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x5E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENT_REPRESENTING_SEARCH_KEY = new PropTag(MapiType.PT_BINARY, 0x5F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_START_DATE = new PropTag(MapiType.PT_SYSTIME, 0x60);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_END_DATE = new PropTag(MapiType.PT_SYSTIME, 0x61);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OWNER_APPT_ID = new PropTag(MapiType.PT_LONG, 0x62);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RESPONSE_REQUESTED = new PropTag(MapiType.PT_BOOLEAN, 0x63);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENT_REPRESENTING_ADDRTYPE = new PropTag(MapiType.PT_UNICODE, 0x64);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENT_REPRESENTING_ADDRTYPE_W = new PropTag(MapiType.PT_UNICODE, 0x64);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENT_REPRESENTING_ADDRTYPE_A = new PropTag(MapiType.PT_STRING8, 0x64);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENT_REPRESENTING_EMAIL_ADDRESS = new PropTag(MapiType.PT_UNICODE, 0x65);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENT_REPRESENTING_EMAIL_ADDRESS_W = new PropTag(MapiType.PT_UNICODE, 0x65);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENT_REPRESENTING_EMAIL_ADDRESS_A = new PropTag(MapiType.PT_STRING8, 0x65);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENDER_ADDRTYPE = new PropTag(MapiType.PT_UNICODE, 0x66);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENDER_ADDRTYPE_W = new PropTag(MapiType.PT_UNICODE, 0x66);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENDER_ADDRTYPE_A = new PropTag(MapiType.PT_STRING8, 0x66);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENDER_EMAIL_ADDRESS = new PropTag(MapiType.PT_UNICODE, 0x67);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENDER_EMAIL_ADDRESS_W = new PropTag(MapiType.PT_UNICODE, 0x67);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENDER_EMAIL_ADDRESS_A = new PropTag(MapiType.PT_STRING8, 0x67);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENT_REPRESENTING_ADDRTYPE =
            new PropTag(MapiType.PT_UNICODE, 0x68);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENT_REPRESENTING_ADDRTYPE_W =
            new PropTag(MapiType.PT_UNICODE, 0x68);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENT_REPRESENTING_ADDRTYPE_A =
            new PropTag(MapiType.PT_STRING8, 0x68);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENT_REPRESENTING_EMAIL_ADDRESS =
            new PropTag(MapiType.PT_UNICODE, 0x69);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENT_REPRESENTING_EMAIL_ADDRESS_W =
            new PropTag(MapiType.PT_UNICODE, 0x69);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SENT_REPRESENTING_EMAIL_ADDRESS_A =
            new PropTag(MapiType.PT_STRING8, 0x69);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONVERSATION_TOPIC = new PropTag(MapiType.PT_UNICODE, 0x70);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONVERSATION_TOPIC_W = new PropTag(MapiType.PT_UNICODE, 0x70);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONVERSATION_TOPIC_A = new PropTag(MapiType.PT_STRING8, 0x70);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONVERSATION_INDEX = new PropTag(MapiType.PT_BINARY, 0x71);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_DISPLAY_BCC = new PropTag(MapiType.PT_UNICODE, 0x72);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_DISPLAY_BCC_W = new PropTag(MapiType.PT_UNICODE, 0x72);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_DISPLAY_BCC_A = new PropTag(MapiType.PT_STRING8, 0x72);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_DISPLAY_CC = new PropTag(MapiType.PT_UNICODE, 0x73);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_DISPLAY_CC_W = new PropTag(MapiType.PT_UNICODE, 0x73);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_DISPLAY_CC_A = new PropTag(MapiType.PT_STRING8, 0x73);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_DISPLAY_TO = new PropTag(MapiType.PT_UNICODE, 0x74);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_DISPLAY_TO_W = new PropTag(MapiType.PT_UNICODE, 0x74);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_DISPLAY_TO_A = new PropTag(MapiType.PT_STRING8, 0x74);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECEIVED_BY_ADDRTYPE = new PropTag(MapiType.PT_UNICODE, 0x75);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECEIVED_BY_ADDRTYPE_W = new PropTag(MapiType.PT_UNICODE, 0x75);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECEIVED_BY_ADDRTYPE_A = new PropTag(MapiType.PT_STRING8, 0x75);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECEIVED_BY_EMAIL_ADDRESS = new PropTag(MapiType.PT_UNICODE, 0x76);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECEIVED_BY_EMAIL_ADDRESS_W = new PropTag(MapiType.PT_UNICODE, 0x76);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECEIVED_BY_EMAIL_ADDRESS_A = new PropTag(MapiType.PT_STRING8, 0x76);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RCVD_REPRESENTING_ADDRTYPE = new PropTag(MapiType.PT_UNICODE, 0x77);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RCVD_REPRESENTING_ADDRTYPE_W = new PropTag(MapiType.PT_UNICODE, 0x77);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RCVD_REPRESENTING_ADDRTYPE_A = new PropTag(MapiType.PT_STRING8, 0x77);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RCVD_REPRESENTING_EMAIL_ADDRESS = new PropTag(MapiType.PT_UNICODE, 0x78);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RCVD_REPRESENTING_EMAIL_ADDRESS_W = new PropTag(MapiType.PT_UNICODE, 0x78);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RCVD_REPRESENTING_EMAIL_ADDRESS_A = new PropTag(MapiType.PT_STRING8, 0x78);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_AUTHOR_ADDRTYPE = new PropTag(MapiType.PT_UNICODE, 0x79);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_AUTHOR_ADDRTYPE_W = new PropTag(MapiType.PT_UNICODE, 0x79);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_AUTHOR_ADDRTYPE_A = new PropTag(MapiType.PT_STRING8, 0x79);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_AUTHOR_EMAIL_ADDRESS = new PropTag(MapiType.PT_UNICODE, 0x7A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_AUTHOR_EMAIL_ADDRESS_W = new PropTag(MapiType.PT_UNICODE, 0x7A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_AUTHOR_EMAIL_ADDRESS_A = new PropTag(MapiType.PT_STRING8, 0x7A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINALLY_INTENDED_RECIP_ADDRTYPE =
            new PropTag(MapiType.PT_UNICODE, 0x7B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINALLY_INTENDED_RECIP_ADDRTYPE_W =
            new PropTag(MapiType.PT_UNICODE, 0x7B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINALLY_INTENDED_RECIP_ADDRTYPE_A =
            new PropTag(MapiType.PT_STRING8, 0x7B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINALLY_INTENDED_RECIP_EMAIL_ADDRESS =
            new PropTag(MapiType.PT_UNICODE, 0x7C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINALLY_INTENDED_RECIP_EMAIL_ADDRESS_W =
            new PropTag(MapiType.PT_UNICODE, 0x7C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINALLY_INTENDED_RECIP_EMAIL_ADDRESS_A =
            new PropTag(MapiType.PT_STRING8, 0x7C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TRANSPORT_MESSAGE_HEADERS = new PropTag(MapiType.PT_UNICODE, 0x7D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TRANSPORT_MESSAGE_HEADERS_W = new PropTag(MapiType.PT_UNICODE, 0x7D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TRANSPORT_MESSAGE_HEADERS_A = new PropTag(MapiType.PT_STRING8, 0x7D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DELEGATION = new PropTag(MapiType.PT_BINARY, 0x7E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TNEF_CORRELATION_KEY = new PropTag(MapiType.PT_BINARY, 0x7F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BODY = new PropTag(MapiType.PT_UNICODE, 0x1000);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BODY_W = new PropTag(MapiType.PT_UNICODE, 0x1000);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BODY_A = new PropTag(MapiType.PT_STRING8, 0x1000);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REPORT_TEXT = new PropTag(MapiType.PT_UNICODE, 0x1001);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REPORT_TEXT_W = new PropTag(MapiType.PT_UNICODE, 0x1001);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REPORT_TEXT_A = new PropTag(MapiType.PT_STRING8, 0x1001);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINATOR_AND_DL_EXPANSION_HISTORY = new PropTag(MapiType.PT_BINARY, 0x1002);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REPORTING_DL_NAME = new PropTag(MapiType.PT_BINARY, 0x1003);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REPORTING_MTA_CERTIFICATE = new PropTag(MapiType.PT_BINARY, 0x1004);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RTF_SYNC_BODY_CRC = new PropTag(MapiType.PT_LONG, 0x1006);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RTF_SYNC_BODY_COUNT = new PropTag(MapiType.PT_LONG, 0x1007);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RTF_SYNC_BODY_TAG = new PropTag(MapiType.PT_UNICODE, 0x1008);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RTF_SYNC_BODY_TAG_W = new PropTag(MapiType.PT_UNICODE, 0x1008);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RTF_SYNC_BODY_TAG_A = new PropTag(MapiType.PT_STRING8, 0x1008);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RTF_COMPRESSED = new PropTag(MapiType.PT_BINARY, 0x1009);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RTF_SYNC_PREFIX_COUNT = new PropTag(MapiType.PT_LONG, 0x1010);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RTF_SYNC_TRAILING_COUNT = new PropTag(MapiType.PT_LONG, 0x1011);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINALLY_INTENDED_RECIP_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x1012);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTENT_INTEGRITY_CHECK = new PropTag(MapiType.PT_BINARY, 0xC00);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_EXPLICIT_CONVERSION = new PropTag(MapiType.PT_LONG, 0xC01);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_IPM_RETURN_REQUESTED = new PropTag(MapiType.PT_BOOLEAN, 0xC02);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MESSAGE_TOKEN = new PropTag(MapiType.PT_BINARY, 0xC03);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_NDR_REASON_CODE = new PropTag(MapiType.PT_LONG, 0xC04);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_NDR_DIAG_CODE = new PropTag(MapiType.PT_LONG, 0xC05);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_NON_RECEIPT_NOTIFICATION_REQUESTED =
            new PropTag(MapiType.PT_BOOLEAN, 0xC06);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DELIVERY_POINT = new PropTag(MapiType.PT_LONG, 0xC07);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINATOR_NON_DELIVERY_REPORT_REQUESTED =
            new PropTag(MapiType.PT_BOOLEAN, 0xC08);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINATOR_REQUESTED_ALTERNATE_RECIPIENT =
            new PropTag(MapiType.PT_BINARY, 0xC09);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PHYSICAL_DELIVERY_BUREAU_FAX_DELIVERY =
            new PropTag(MapiType.PT_BOOLEAN, 0xC0A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PHYSICAL_DELIVERY_MODE = new PropTag(MapiType.PT_LONG, 0xC0B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PHYSICAL_DELIVERY_REPORT_REQUEST = new PropTag(MapiType.PT_LONG, 0xC0C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PHYSICAL_FORWARDING_ADDRESS = new PropTag(MapiType.PT_BINARY, 0xC0D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PHYSICAL_FORWARDING_ADDRESS_REQUESTED = new PropTag(MapiType.PT_BOOLEAN, 0xC0E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PHYSICAL_FORWARDING_PROHIBITED = new PropTag(MapiType.PT_BOOLEAN, 0xC0F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PHYSICAL_RENDITION_ATTRIBUTES = new PropTag(MapiType.PT_BINARY, 0xC10);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PROOF_OF_DELIVERY = new PropTag(MapiType.PT_BINARY, 0xC11);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PROOF_OF_DELIVERY_REQUESTED = new PropTag(MapiType.PT_BOOLEAN, 0xC12);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECIPIENT_CERTIFICATE = new PropTag(MapiType.PT_BINARY, 0xC13);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECIPIENT_NUMBER_FOR_ADVICE = new PropTag(MapiType.PT_UNICODE, 0xC14);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECIPIENT_NUMBER_FOR_ADVICE_W = new PropTag(MapiType.PT_UNICODE, 0xC14);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECIPIENT_NUMBER_FOR_ADVICE_A = new PropTag(MapiType.PT_STRING8, 0xC14);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECIPIENT_TYPE = new PropTag(MapiType.PT_LONG, 0xC15);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REGISTERED_MAIL_TYPE = new PropTag(MapiType.PT_LONG, 0xC16);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REPLY_REQUESTED = new PropTag(MapiType.PT_BOOLEAN, 0xC17);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REQUESTED_DELIVERY_METHOD = new PropTag(MapiType.PT_LONG, 0xC18);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENDER_ENTRYID = new PropTag(MapiType.PT_BINARY, 0xC19);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENDER_NAME = new PropTag(MapiType.PT_UNICODE, 0xC1A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENDER_NAME_W = new PropTag(MapiType.PT_UNICODE, 0xC1A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENDER_NAME_A = new PropTag(MapiType.PT_STRING8, 0xC1A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SUPPLEMENTARY_INFO = new PropTag(MapiType.PT_UNICODE, 0xC1B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SUPPLEMENTARY_INFO_W = new PropTag(MapiType.PT_UNICODE, 0xC1B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SUPPLEMENTARY_INFO_A = new PropTag(MapiType.PT_STRING8, 0xC1B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TYPE_OF_MTS_USER = new PropTag(MapiType.PT_LONG, 0xC1C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENDER_SEARCH_KEY = new PropTag(MapiType.PT_BINARY, 0xC1D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENDER_ADDRTYPE = new PropTag(MapiType.PT_UNICODE, 0xC1E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENDER_ADDRTYPE_W = new PropTag(MapiType.PT_UNICODE, 0xC1E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENDER_ADDRTYPE_A = new PropTag(MapiType.PT_STRING8, 0xC1E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENDER_EMAIL_ADDRESS = new PropTag(MapiType.PT_UNICODE, 0xC1F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENDER_EMAIL_ADDRESS_W = new PropTag(MapiType.PT_UNICODE, 0xC1F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENDER_EMAIL_ADDRESS_A = new PropTag(MapiType.PT_STRING8, 0xC1F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CURRENT_VERSION = new PropTag(MapiType.PT_I8, 0xE00);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DELETE_AFTER_SUBMIT = new PropTag(MapiType.PT_BOOLEAN, 0xE01);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISPLAY_BCC = new PropTag(MapiType.PT_UNICODE, 0xE02);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISPLAY_BCC_W = new PropTag(MapiType.PT_UNICODE, 0xE02);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISPLAY_BCC_A = new PropTag(MapiType.PT_STRING8, 0xE02);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISPLAY_CC = new PropTag(MapiType.PT_UNICODE, 0xE03);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISPLAY_CC_W = new PropTag(MapiType.PT_UNICODE, 0xE03);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISPLAY_CC_A = new PropTag(MapiType.PT_STRING8, 0xE03);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISPLAY_TO = new PropTag(MapiType.PT_UNICODE, 0xE04);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISPLAY_TO_W = new PropTag(MapiType.PT_UNICODE, 0xE04);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISPLAY_TO_A = new PropTag(MapiType.PT_STRING8, 0xE04);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PARENT_DISPLAY = new PropTag(MapiType.PT_UNICODE, 0xE05);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PARENT_DISPLAY_W = new PropTag(MapiType.PT_UNICODE, 0xE05);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PARENT_DISPLAY_A = new PropTag(MapiType.PT_STRING8, 0xE05);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MESSAGE_DELIVERY_TIME = new PropTag(MapiType.PT_SYSTIME, 0xE06);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MESSAGE_FLAGS = new PropTag(MapiType.PT_LONG, 0xE07);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MESSAGE_SIZE = new PropTag(MapiType.PT_LONG, 0xE08);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PARENT_ENTRYID = new PropTag(MapiType.PT_BINARY, 0xE09);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENTMAIL_ENTRYID = new PropTag(MapiType.PT_BINARY, 0xE0A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CORRELATE = new PropTag(MapiType.PT_BOOLEAN, 0xE0C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CORRELATE_MTSID = new PropTag(MapiType.PT_BINARY, 0xE0D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISCRETE_VALUES = new PropTag(MapiType.PT_BOOLEAN, 0xE0E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RESPONSIBILITY = new PropTag(MapiType.PT_BOOLEAN, 0xE0F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SPOOLER_STATUS = new PropTag(MapiType.PT_LONG, 0xE10);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TRANSPORT_STATUS = new PropTag(MapiType.PT_LONG, 0xE11);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MESSAGE_RECIPIENTS = new PropTag(MapiType.PT_OBJECT, 0xE12);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MESSAGE_ATTACHMENTS = new PropTag(MapiType.PT_OBJECT, 0xE13);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SUBMIT_FLAGS = new PropTag(MapiType.PT_LONG, 0xE14);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECIPIENT_STATUS = new PropTag(MapiType.PT_LONG, 0xE15);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TRANSPORT_KEY = new PropTag(MapiType.PT_LONG, 0xE16);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MSG_STATUS = new PropTag(MapiType.PT_LONG, 0xE17);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MESSAGE_DOWNLOAD_TIME = new PropTag(MapiType.PT_LONG, 0xE18);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CREATION_VERSION = new PropTag(MapiType.PT_I8, 0xE19);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MODIFY_VERSION = new PropTag(MapiType.PT_I8, 0xE1A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HASATTACH = new PropTag(MapiType.PT_BOOLEAN, 0xE1B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BODY_CRC = new PropTag(MapiType.PT_LONG, 0xE1C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_NORMALIZED_SUBJECT = new PropTag(MapiType.PT_UNICODE, 0xE1D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_NORMALIZED_SUBJECT_W = new PropTag(MapiType.PT_UNICODE, 0xE1D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_NORMALIZED_SUBJECT_A = new PropTag(MapiType.PT_STRING8, 0xE1D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RTF_IN_SYNC = new PropTag(MapiType.PT_BOOLEAN, 0xE1f);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_SIZE = new PropTag(MapiType.PT_LONG, 0xE20);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_NUM = new PropTag(MapiType.PT_LONG, 0xE21);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PREPROCESS = new PropTag(MapiType.PT_BOOLEAN, 0xE22);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINATING_MTA_CERTIFICATE = new PropTag(MapiType.PT_BINARY, 0xE25);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PROOF_OF_SUBMISSION = new PropTag(MapiType.PT_BINARY, 0xE26);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HIDE_ATTACH = new PropTag(MapiType.PT_BOOLEAN, 0x8514);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ENTRYID = new PropTag(MapiType.PT_BINARY, 0xFFF);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OBJECT_TYPE = new PropTag(MapiType.PT_LONG, 0xFFE);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ICON = new PropTag(MapiType.PT_BINARY, 0xFFD);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MINI_ICON = new PropTag(MapiType.PT_BINARY, 0xFFC);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_STORE_ENTRYID = new PropTag(MapiType.PT_BINARY, 0xFFB);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_STORE_RECORD_KEY = new PropTag(MapiType.PT_BINARY, 0xFFA);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECORD_KEY = new PropTag(MapiType.PT_BINARY, 0xFF9);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MAPPING_SIGNATURE = new PropTag(MapiType.PT_BINARY, 0xFF8);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ACCESS_LEVEL = new PropTag(MapiType.PT_LONG, 0xFF7);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_INSTANCE_KEY = new PropTag(MapiType.PT_BINARY, 0xFF6);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ROW_TYPE = new PropTag(MapiType.PT_LONG, 0xFF5);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ACCESS = new PropTag(MapiType.PT_LONG, 0xFF4);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ROWID = new PropTag(MapiType.PT_LONG, 0x3000);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISPLAY_NAME = new PropTag(MapiType.PT_UNICODE, 0x3001);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISPLAY_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x3001);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISPLAY_NAME_A = new PropTag(MapiType.PT_STRING8, 0x3001);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ADDRTYPE = new PropTag(MapiType.PT_UNICODE, 0x3002);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ADDRTYPE_W = new PropTag(MapiType.PT_UNICODE, 0x3002);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ADDRTYPE_A = new PropTag(MapiType.PT_STRING8, 0x3002);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_EMAIL_ADDRESS = new PropTag(MapiType.PT_UNICODE, 0x3003);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_EMAIL_ADDRESS_W = new PropTag(MapiType.PT_UNICODE, 0x3003);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_EMAIL_ADDRESS_A = new PropTag(MapiType.PT_STRING8, 0x3003);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_COMMENT = new PropTag(MapiType.PT_UNICODE, 0x3004);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_COMMENT_W = new PropTag(MapiType.PT_UNICODE, 0x3004);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_COMMENT_A = new PropTag(MapiType.PT_STRING8, 0x3004);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DEPTH = new PropTag(MapiType.PT_LONG, 0x3005);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PROVIDER_DISPLAY = new PropTag(MapiType.PT_UNICODE, 0x3006);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PROVIDER_DISPLAY_W = new PropTag(MapiType.PT_UNICODE, 0x3006);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PROVIDER_DISPLAY_A = new PropTag(MapiType.PT_STRING8, 0x3006);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CREATION_TIME = new PropTag(MapiType.PT_SYSTIME, 0x3007);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_LAST_MODIFICATION_TIME = new PropTag(MapiType.PT_SYSTIME, 0x3008);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RESOURCE_FLAGS = new PropTag(MapiType.PT_LONG, 0x3009);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PROVIDER_DLL_NAME = new PropTag(MapiType.PT_UNICODE, 0x300A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PROVIDER_DLL_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x300A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PROVIDER_DLL_NAME_A = new PropTag(MapiType.PT_STRING8, 0x300A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SEARCH_KEY = new PropTag(MapiType.PT_BINARY, 0x300B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PROVIDER_UID = new PropTag(MapiType.PT_BINARY, 0x300C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PROVIDER_ORDINAL = new PropTag(MapiType.PT_LONG, 0x300D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_LAST_VERB_EXECUTED = new PropTag(MapiType.PT_LONG, 0x1081);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FORM_VERSION = new PropTag(MapiType.PT_UNICODE, 0x3301);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FORM_VERSION_W = new PropTag(MapiType.PT_UNICODE, 0x3301);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FORM_VERSION_A = new PropTag(MapiType.PT_STRING8, 0x3301);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FORM_CLSID = new PropTag(MapiType.PT_CLSID, 0x3302);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FORM_CONTACT_NAME = new PropTag(MapiType.PT_UNICODE, 0x3303);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FORM_CONTACT_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x3303);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FORM_CONTACT_NAME_A = new PropTag(MapiType.PT_STRING8, 0x3303);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FORM_CATEGORY = new PropTag(MapiType.PT_UNICODE, 0x3304);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FORM_CATEGORY_W = new PropTag(MapiType.PT_UNICODE, 0x3304);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FORM_CATEGORY_A = new PropTag(MapiType.PT_STRING8, 0x3304);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FORM_CATEGORY_SUB = new PropTag(MapiType.PT_UNICODE, 0x3305);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FORM_CATEGORY_SUB_W = new PropTag(MapiType.PT_UNICODE, 0x3305);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FORM_CATEGORY_SUB_A = new PropTag(MapiType.PT_STRING8, 0x3305);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FORM_HOST_MAP = new PropTag(MapiType.PT_MV_LONG, 0x3306);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FORM_HIDDEN = new PropTag(MapiType.PT_BOOLEAN, 0x3307);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FORM_DESIGNER_NAME = new PropTag(MapiType.PT_UNICODE, 0x3308);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FORM_DESIGNER_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x3308);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FORM_DESIGNER_NAME_A = new PropTag(MapiType.PT_STRING8, 0x3308);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FORM_DESIGNER_GUID = new PropTag(MapiType.PT_CLSID, 0x3309);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FORM_MESSAGE_BEHAVIOR = new PropTag(MapiType.PT_LONG, 0x330A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DEFAULT_STORE = new PropTag(MapiType.PT_BOOLEAN, 0x3400);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_STORE_SUPPORT_MASK = new PropTag(MapiType.PT_LONG, 0x340D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_STORE_STATE = new PropTag(MapiType.PT_LONG, 0x340E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_IPM_SUBTREE_SEARCH_KEY = new PropTag(MapiType.PT_BINARY, 0x3410);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_IPM_OUTBOX_SEARCH_KEY = new PropTag(MapiType.PT_BINARY, 0x3411);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_IPM_WASTEBASKET_SEARCH_KEY = new PropTag(MapiType.PT_BINARY, 0x3412);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_IPM_SENTMAIL_SEARCH_KEY = new PropTag(MapiType.PT_BINARY, 0x3413);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MDB_PROVIDER = new PropTag(MapiType.PT_BINARY, 0x3414);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RECEIVE_FOLDER_SETTINGS = new PropTag(MapiType.PT_OBJECT, 0x3415);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_VALID_FOLDER_MASK = new PropTag(MapiType.PT_LONG, 0x35DF);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_IPM_SUBTREE_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x35E0);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_IPM_OUTBOX_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x35E2);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_IPM_WASTEBASKET_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x35E3);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_IPM_SENTMAIL_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x35E4);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_VIEWS_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x35E5);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_COMMON_VIEWS_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x35E6);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FINDER_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x35E7);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTAINER_FLAGS = new PropTag(MapiType.PT_LONG, 0x3600);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FOLDER_TYPE = new PropTag(MapiType.PT_LONG, 0x3601);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTENT_COUNT = new PropTag(MapiType.PT_LONG, 0x3602);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTENT_UNREAD = new PropTag(MapiType.PT_LONG, 0x3603);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CREATE_TEMPLATES = new PropTag(MapiType.PT_OBJECT, 0x3604);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DETAILS_TABLE = new PropTag(MapiType.PT_OBJECT, 0x3605);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SEARCH = new PropTag(MapiType.PT_OBJECT, 0x3607);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SELECTABLE = new PropTag(MapiType.PT_BOOLEAN, 0x3609);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SUBFOLDERS = new PropTag(MapiType.PT_BOOLEAN, 0x360A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_STATUS = new PropTag(MapiType.PT_LONG, 0x360B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ANR = new PropTag(MapiType.PT_UNICODE, 0x360C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ANR_W = new PropTag(MapiType.PT_UNICODE, 0x360C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ANR_A = new PropTag(MapiType.PT_STRING8, 0x360C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTENTS_SORT_ORDER = new PropTag(MapiType.PT_MV_LONG, 0x360D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTAINER_HIERARCHY = new PropTag(MapiType.PT_OBJECT, 0x360E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTAINER_CONTENTS = new PropTag(MapiType.PT_OBJECT, 0x360F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FOLDER_ASSOCIATED_CONTENTS = new PropTag(MapiType.PT_OBJECT, 0x3610);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DEF_CREATE_DL = new PropTag(MapiType.PT_BINARY, 0x3611);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DEF_CREATE_MAILUSER = new PropTag(MapiType.PT_BINARY, 0x3612);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTAINER_CLASS = new PropTag(MapiType.PT_UNICODE, 0x3613);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTAINER_CLASS_W = new PropTag(MapiType.PT_UNICODE, 0x3613);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTAINER_CLASS_A = new PropTag(MapiType.PT_STRING8, 0x3613);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTAINER_MODIFY_VERSION = new PropTag(MapiType.PT_I8, 0x3614);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_AB_PROVIDER_ID = new PropTag(MapiType.PT_BINARY, 0x3615);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DEFAULT_VIEW_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x3616);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ASSOC_CONTENT_COUNT = new PropTag(MapiType.PT_LONG, 0x3617);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACHMENT_X400_PARAMETERS = new PropTag(MapiType.PT_BINARY, 0x3700);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_DATA_OBJ = new PropTag(MapiType.PT_OBJECT, 0x3701);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_DATA_BIN = new PropTag(MapiType.PT_BINARY, 0x3701);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_ENCODING = new PropTag(MapiType.PT_BINARY, 0x3702);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_EXTENSION = new PropTag(MapiType.PT_UNICODE, 0x3703);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_EXTENSION_W = new PropTag(MapiType.PT_UNICODE, 0x3703);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_EXTENSION_A = new PropTag(MapiType.PT_STRING8, 0x3703);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_FILENAME = new PropTag(MapiType.PT_UNICODE, 0x3704);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_FILENAME_W = new PropTag(MapiType.PT_UNICODE, 0x3704);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_FILENAME_A = new PropTag(MapiType.PT_STRING8, 0x3704);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_METHOD = new PropTag(MapiType.PT_LONG, 0x3705);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_LONG_FILENAME = new PropTag(MapiType.PT_UNICODE, 0x3707);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_LONG_FILENAME_W = new PropTag(MapiType.PT_UNICODE, 0x3707);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_LONG_FILENAME_A = new PropTag(MapiType.PT_STRING8, 0x3707);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_PATHNAME = new PropTag(MapiType.PT_UNICODE, 0x3708);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_PATHNAME_W = new PropTag(MapiType.PT_UNICODE, 0x3708);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_PATHNAME_A = new PropTag(MapiType.PT_STRING8, 0x3708);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_RENDERING = new PropTag(MapiType.PT_BINARY, 0x3709);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_TAG = new PropTag(MapiType.PT_BINARY, 0x370A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RENDERING_POSITION = new PropTag(MapiType.PT_LONG, 0x370B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_TRANSPORT_NAME = new PropTag(MapiType.PT_UNICODE, 0x370C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_TRANSPORT_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x370C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_TRANSPORT_NAME_A = new PropTag(MapiType.PT_STRING8, 0x370C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_LONG_PATHNAME = new PropTag(MapiType.PT_UNICODE, 0x370D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_LONG_PATHNAME_W = new PropTag(MapiType.PT_UNICODE, 0x370D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_LONG_PATHNAME_A = new PropTag(MapiType.PT_STRING8, 0x370D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_MIME_TAG = new PropTag(MapiType.PT_UNICODE, 0x370E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_MIME_TAG_W = new PropTag(MapiType.PT_UNICODE, 0x370E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_MIME_TAG_A = new PropTag(MapiType.PT_STRING8, 0x370E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_ADDITIONAL_INFO = new PropTag(MapiType.PT_BINARY, 0x370F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISPLAY_TYPE = new PropTag(MapiType.PT_LONG, 0x3900);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TEMPLATEID = new PropTag(MapiType.PT_BINARY, 0x3902);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PRIMARY_CAPABILITY = new PropTag(MapiType.PT_BINARY, 0x3904);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_7BIT_DISPLAY_NAME = new PropTag(MapiType.PT_STRING8, 0x39FF);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ACCOUNT = new PropTag(MapiType.PT_UNICODE, 0x3A00);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ACCOUNT_W = new PropTag(MapiType.PT_UNICODE, 0x3A00);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ACCOUNT_A = new PropTag(MapiType.PT_STRING8, 0x3A00);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ALTERNATE_RECIPIENT = new PropTag(MapiType.PT_BINARY, 0x3A01);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CALLBACK_TELEPHONE_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A02);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CALLBACK_TELEPHONE_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A02);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CALLBACK_TELEPHONE_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A02);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONVERSION_PROHIBITED = new PropTag(MapiType.PT_BOOLEAN, 0x3A03);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISCLOSE_RECIPIENTS = new PropTag(MapiType.PT_BOOLEAN, 0x3A04);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_GENERATION = new PropTag(MapiType.PT_UNICODE, 0x3A05);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_GENERATION_W = new PropTag(MapiType.PT_UNICODE, 0x3A05);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_GENERATION_A = new PropTag(MapiType.PT_STRING8, 0x3A05);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_GIVEN_NAME = new PropTag(MapiType.PT_UNICODE, 0x3A06);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_GIVEN_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x3A06);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_GIVEN_NAME_A = new PropTag(MapiType.PT_STRING8, 0x3A06);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_GOVERNMENT_ID_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A07);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_GOVERNMENT_ID_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A07);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_GOVERNMENT_ID_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A07);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_TELEPHONE_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A08);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_TELEPHONE_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A08);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_TELEPHONE_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A08);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OFFICE_TELEPHONE_NUMBER = PR_BUSINESS_TELEPHONE_NUMBER;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OFFICE_TELEPHONE_NUMBER_W = PR_BUSINESS_TELEPHONE_NUMBER_W;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OFFICE_TELEPHONE_NUMBER_A = PR_BUSINESS_TELEPHONE_NUMBER_A;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_TELEPHONE_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A09);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_TELEPHONE_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A09);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_TELEPHONE_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A09);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_INITIALS = new PropTag(MapiType.PT_UNICODE, 0x3A0A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_INITIALS_W = new PropTag(MapiType.PT_UNICODE, 0x3A0A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_INITIALS_A = new PropTag(MapiType.PT_STRING8, 0x3A0A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_KEYWORD = new PropTag(MapiType.PT_UNICODE, 0x3A0B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_KEYWORD_W = new PropTag(MapiType.PT_UNICODE, 0x3A0B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_KEYWORD_A = new PropTag(MapiType.PT_STRING8, 0x3A0B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_LANGUAGE = new PropTag(MapiType.PT_UNICODE, 0x3A0C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_LANGUAGE_W = new PropTag(MapiType.PT_UNICODE, 0x3A0C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_LANGUAGE_A = new PropTag(MapiType.PT_STRING8, 0x3A0C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_LOCATION = new PropTag(MapiType.PT_UNICODE, 0x3A0D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_LOCATION_W = new PropTag(MapiType.PT_UNICODE, 0x3A0D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_LOCATION_A = new PropTag(MapiType.PT_STRING8, 0x3A0D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MAIL_PERMISSION = new PropTag(MapiType.PT_BOOLEAN, 0x3A0E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MHS_COMMON_NAME = new PropTag(MapiType.PT_UNICODE, 0x3A0F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MHS_COMMON_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x3A0F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MHS_COMMON_NAME_A = new PropTag(MapiType.PT_STRING8, 0x3A0F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORGANIZATIONAL_ID_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A10);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORGANIZATIONAL_ID_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A10);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORGANIZATIONAL_ID_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A10);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SURNAME = new PropTag(MapiType.PT_UNICODE, 0x3A11);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SURNAME_W = new PropTag(MapiType.PT_UNICODE, 0x3A11);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SURNAME_A = new PropTag(MapiType.PT_STRING8, 0x3A11);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x3A12);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_DISPLAY_NAME = new PropTag(MapiType.PT_UNICODE, 0x3A13);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_DISPLAY_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x3A13);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_DISPLAY_NAME_A = new PropTag(MapiType.PT_STRING8, 0x3A13);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ORIGINAL_SEARCH_KEY = new PropTag(MapiType.PT_BINARY, 0x3A14);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_POSTAL_ADDRESS = new PropTag(MapiType.PT_UNICODE, 0x3A15);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_POSTAL_ADDRESS_W = new PropTag(MapiType.PT_UNICODE, 0x3A15);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_POSTAL_ADDRESS_A = new PropTag(MapiType.PT_STRING8, 0x3A15);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_COMPANY_NAME = new PropTag(MapiType.PT_UNICODE, 0x3A16);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_COMPANY_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x3A16);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_COMPANY_NAME_A = new PropTag(MapiType.PT_STRING8, 0x3A16);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TITLE = new PropTag(MapiType.PT_UNICODE, 0x3A17);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TITLE_W = new PropTag(MapiType.PT_UNICODE, 0x3A17);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TITLE_A = new PropTag(MapiType.PT_STRING8, 0x3A17);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DEPARTMENT_NAME = new PropTag(MapiType.PT_UNICODE, 0x3A18);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DEPARTMENT_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x3A18);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DEPARTMENT_NAME_A = new PropTag(MapiType.PT_STRING8, 0x3A18);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OFFICE_LOCATION = new PropTag(MapiType.PT_UNICODE, 0x3A19);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OFFICE_LOCATION_W = new PropTag(MapiType.PT_UNICODE, 0x3A19);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OFFICE_LOCATION_A = new PropTag(MapiType.PT_STRING8, 0x3A19);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PRIMARY_TELEPHONE_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A1A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PRIMARY_TELEPHONE_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A1A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PRIMARY_TELEPHONE_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A1A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS2_TELEPHONE_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A1B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS2_TELEPHONE_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A1B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS2_TELEPHONE_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A1B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OFFICE2_TELEPHONE_NUMBER = PR_BUSINESS2_TELEPHONE_NUMBER;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OFFICE2_TELEPHONE_NUMBER_W = PR_BUSINESS2_TELEPHONE_NUMBER_W;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OFFICE2_TELEPHONE_NUMBER_A = PR_BUSINESS2_TELEPHONE_NUMBER_A;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MOBILE_TELEPHONE_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A1C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MOBILE_TELEPHONE_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A1C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MOBILE_TELEPHONE_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A1C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CELLULAR_TELEPHONE_NUMBER = PR_MOBILE_TELEPHONE_NUMBER;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CELLULAR_TELEPHONE_NUMBER_W = PR_MOBILE_TELEPHONE_NUMBER_W;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CELLULAR_TELEPHONE_NUMBER_A = PR_MOBILE_TELEPHONE_NUMBER_A;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RADIO_TELEPHONE_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A1D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RADIO_TELEPHONE_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A1D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RADIO_TELEPHONE_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A1D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CAR_TELEPHONE_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A1E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CAR_TELEPHONE_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A1E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CAR_TELEPHONE_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A1E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_TELEPHONE_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A1F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_TELEPHONE_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A1F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_TELEPHONE_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A1F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TRANSMITABLE_DISPLAY_NAME = new PropTag(MapiType.PT_UNICODE, 0x3A20);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TRANSMITABLE_DISPLAY_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x3A20);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TRANSMITABLE_DISPLAY_NAME_A = new PropTag(MapiType.PT_STRING8, 0x3A20);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PAGER_TELEPHONE_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A21);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PAGER_TELEPHONE_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A21);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PAGER_TELEPHONE_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A21);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BEEPER_TELEPHONE_NUMBER = PR_PAGER_TELEPHONE_NUMBER;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BEEPER_TELEPHONE_NUMBER_W = PR_PAGER_TELEPHONE_NUMBER_W;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BEEPER_TELEPHONE_NUMBER_A = PR_PAGER_TELEPHONE_NUMBER_A;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_USER_CERTIFICATE = new PropTag(MapiType.PT_BINARY, 0x3A22);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PRIMARY_FAX_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A23);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PRIMARY_FAX_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A23);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PRIMARY_FAX_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A23);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_FAX_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A24);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_FAX_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A24);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_FAX_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A24);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_FAX_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A25);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_FAX_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A25);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_FAX_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A25);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_COUNTRY = new PropTag(MapiType.PT_UNICODE, 0x3A26);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_COUNTRY_W = new PropTag(MapiType.PT_UNICODE, 0x3A26);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_COUNTRY_A = new PropTag(MapiType.PT_STRING8, 0x3A26);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_ADDRESS_COUNTRY = PR_COUNTRY;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_ADDRESS_COUNTRY_W = PR_COUNTRY_W;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_ADDRESS_COUNTRY_A = PR_COUNTRY_A;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_LOCALITY = new PropTag(MapiType.PT_UNICODE, 0x3A27);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_LOCALITY_W = new PropTag(MapiType.PT_UNICODE, 0x3A27);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_LOCALITY_A = new PropTag(MapiType.PT_STRING8, 0x3A27);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_ADDRESS_CITY = PR_LOCALITY;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_ADDRESS_CITY_W = PR_LOCALITY_W;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_ADDRESS_CITY_A = PR_LOCALITY_A;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_STATE_OR_PROVINCE = new PropTag(MapiType.PT_UNICODE, 0x3A28);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_STATE_OR_PROVINCE_W = new PropTag(MapiType.PT_UNICODE, 0x3A28);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_STATE_OR_PROVINCE_A = new PropTag(MapiType.PT_STRING8, 0x3A28);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_ADDRESS_STATE_OR_PROVINCE = PR_STATE_OR_PROVINCE;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_ADDRESS_STATE_OR_PROVINCE_W = PR_STATE_OR_PROVINCE_W;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_ADDRESS_STATE_OR_PROVINCE_A = PR_STATE_OR_PROVINCE_A;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_STREET_ADDRESS = new PropTag(MapiType.PT_UNICODE, 0x3A29);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_STREET_ADDRESS_W = new PropTag(MapiType.PT_UNICODE, 0x3A29);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_STREET_ADDRESS_A = new PropTag(MapiType.PT_STRING8, 0x3A29);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_ADDRESS_STREET = PR_STREET_ADDRESS;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_ADDRESS_STREET_W = PR_STREET_ADDRESS_W;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_ADDRESS_STREET_A = PR_STREET_ADDRESS_A;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_POSTAL_CODE = new PropTag(MapiType.PT_UNICODE, 0x3A2A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_POSTAL_CODE_W = new PropTag(MapiType.PT_UNICODE, 0x3A2A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_POSTAL_CODE_A = new PropTag(MapiType.PT_STRING8, 0x3A2A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_ADDRESS_POSTAL_CODE = PR_POSTAL_CODE;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_ADDRESS_POSTAL_CODE_W = PR_POSTAL_CODE_W;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_ADDRESS_POSTAL_CODE_A = PR_POSTAL_CODE_A;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_POST_OFFICE_BOX = new PropTag(MapiType.PT_UNICODE, 0x3A2B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_POST_OFFICE_BOX_W = new PropTag(MapiType.PT_UNICODE, 0x3A2B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_POST_OFFICE_BOX_A = new PropTag(MapiType.PT_STRING8, 0x3A2B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_ADDRESS_POST_OFFICE_BOX = PR_POST_OFFICE_BOX;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_ADDRESS_POST_OFFICE_BOX_W = PR_POST_OFFICE_BOX_W;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_ADDRESS_POST_OFFICE_BOX_A = PR_POST_OFFICE_BOX_A;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TELEX_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A2C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TELEX_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A2C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TELEX_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A2C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ISDN_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A2D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ISDN_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A2D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ISDN_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A2D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ASSISTANT_TELEPHONE_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A2E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ASSISTANT_TELEPHONE_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A2E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ASSISTANT_TELEPHONE_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A2E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME2_TELEPHONE_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A2F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME2_TELEPHONE_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A2F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME2_TELEPHONE_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A2F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ASSISTANT = new PropTag(MapiType.PT_UNICODE, 0x3A30);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ASSISTANT_W = new PropTag(MapiType.PT_UNICODE, 0x3A30);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ASSISTANT_A = new PropTag(MapiType.PT_STRING8, 0x3A30);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SEND_RICH_INFO = new PropTag(MapiType.PT_BOOLEAN, 0x3A40);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_WEDDING_ANNIVERSARY = new PropTag(MapiType.PT_SYSTIME, 0x3A41);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BIRTHDAY = new PropTag(MapiType.PT_SYSTIME, 0x3A42);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOBBIES = new PropTag(MapiType.PT_UNICODE, 0x3A43);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOBBIES_W = new PropTag(MapiType.PT_UNICODE, 0x3A43);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOBBIES_A = new PropTag(MapiType.PT_STRING8, 0x3A43);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MIDDLE_NAME = new PropTag(MapiType.PT_UNICODE, 0x3A44);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MIDDLE_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x3A44);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MIDDLE_NAME_A = new PropTag(MapiType.PT_STRING8, 0x3A44);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISPLAY_NAME_PREFIX = new PropTag(MapiType.PT_UNICODE, 0x3A45);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISPLAY_NAME_PREFIX_W = new PropTag(MapiType.PT_UNICODE, 0x3A45);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DISPLAY_NAME_PREFIX_A = new PropTag(MapiType.PT_STRING8, 0x3A45);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PROFESSION = new PropTag(MapiType.PT_UNICODE, 0x3A46);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PROFESSION_W = new PropTag(MapiType.PT_UNICODE, 0x3A46);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PROFESSION_A = new PropTag(MapiType.PT_STRING8, 0x3A46);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PREFERRED_BY_NAME = new PropTag(MapiType.PT_UNICODE, 0x3A47);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PREFERRED_BY_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x3A47);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PREFERRED_BY_NAME_A = new PropTag(MapiType.PT_STRING8, 0x3A47);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SPOUSE_NAME = new PropTag(MapiType.PT_UNICODE, 0x3A48);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SPOUSE_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x3A48);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SPOUSE_NAME_A = new PropTag(MapiType.PT_STRING8, 0x3A48);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_COMPUTER_NETWORK_NAME = new PropTag(MapiType.PT_UNICODE, 0x3A49);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_COMPUTER_NETWORK_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x3A49);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_COMPUTER_NETWORK_NAME_A = new PropTag(MapiType.PT_STRING8, 0x3A49);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CUSTOMER_ID = new PropTag(MapiType.PT_UNICODE, 0x3A4A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CUSTOMER_ID_W = new PropTag(MapiType.PT_UNICODE, 0x3A4A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CUSTOMER_ID_A = new PropTag(MapiType.PT_STRING8, 0x3A4A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TTYTDD_PHONE_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A4B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TTYTDD_PHONE_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A4B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TTYTDD_PHONE_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A4B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FTP_SITE = new PropTag(MapiType.PT_UNICODE, 0x3A4C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FTP_SITE_W = new PropTag(MapiType.PT_UNICODE, 0x3A4C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FTP_SITE_A = new PropTag(MapiType.PT_STRING8, 0x3A4C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_GENDER = new PropTag(MapiType.PT_I2, 0x3A4D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MANAGER_NAME = new PropTag(MapiType.PT_UNICODE, 0x3A4E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MANAGER_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x3A4E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MANAGER_NAME_A = new PropTag(MapiType.PT_STRING8, 0x3A4E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_NICKNAME = new PropTag(MapiType.PT_UNICODE, 0x3A4F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_NICKNAME_W = new PropTag(MapiType.PT_UNICODE, 0x3A4F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_NICKNAME_A = new PropTag(MapiType.PT_STRING8, 0x3A4F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PERSONAL_HOME_PAGE = new PropTag(MapiType.PT_UNICODE, 0x3A50);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PERSONAL_HOME_PAGE_W = new PropTag(MapiType.PT_UNICODE, 0x3A50);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PERSONAL_HOME_PAGE_A = new PropTag(MapiType.PT_STRING8, 0x3A50);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_HOME_PAGE = new PropTag(MapiType.PT_UNICODE, 0x3A51);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_HOME_PAGE_W = new PropTag(MapiType.PT_UNICODE, 0x3A51);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BUSINESS_HOME_PAGE_A = new PropTag(MapiType.PT_STRING8, 0x3A51);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTACT_VERSION = new PropTag(MapiType.PT_CLSID, 0x3A52);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTACT_ENTRYIDS = new PropTag(MapiType.PT_MV_BINARY, 0x3A53);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTACT_ADDRTYPES = new PropTag(MapiType.PT_MV_TSTRING, 0x3A54);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTACT_ADDRTYPES_W = new PropTag(MapiType.PT_MV_TSTRING, 0x3A54);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTACT_ADDRTYPES_A = new PropTag(MapiType.PT_MV_STRING8, 0x3A54);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTACT_DEFAULT_ADDRESS_INDEX = new PropTag(MapiType.PT_LONG, 0x3A55);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTACT_EMAIL_ADDRESSES = new PropTag(MapiType.PT_MV_TSTRING, 0x3A56);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTACT_EMAIL_ADDRESSES_W = new PropTag(MapiType.PT_MV_TSTRING, 0x3A56);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTACT_EMAIL_ADDRESSES_A = new PropTag(MapiType.PT_MV_STRING8, 0x3A56);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_COMPANY_MAIN_PHONE_NUMBER = new PropTag(MapiType.PT_UNICODE, 0x3A57);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_COMPANY_MAIN_PHONE_NUMBER_W = new PropTag(MapiType.PT_UNICODE, 0x3A57);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_COMPANY_MAIN_PHONE_NUMBER_A = new PropTag(MapiType.PT_STRING8, 0x3A57);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CHILDRENS_NAMES = new PropTag(MapiType.PT_MV_TSTRING, 0x3A58);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CHILDRENS_NAMES_W = new PropTag(MapiType.PT_MV_TSTRING, 0x3A58);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CHILDRENS_NAMES_A = new PropTag(MapiType.PT_MV_STRING8, 0x3A58);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_ADDRESS_CITY = new PropTag(MapiType.PT_UNICODE, 0x3A59);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_ADDRESS_CITY_W = new PropTag(MapiType.PT_UNICODE, 0x3A59);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_ADDRESS_CITY_A = new PropTag(MapiType.PT_STRING8, 0x3A59);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_ADDRESS_COUNTRY = new PropTag(MapiType.PT_UNICODE, 0x3A5A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_ADDRESS_COUNTRY_W = new PropTag(MapiType.PT_UNICODE, 0x3A5A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_ADDRESS_COUNTRY_A = new PropTag(MapiType.PT_STRING8, 0x3A5A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_ADDRESS_POSTAL_CODE = new PropTag(MapiType.PT_UNICODE, 0x3A5B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_ADDRESS_POSTAL_CODE_W = new PropTag(MapiType.PT_UNICODE, 0x3A5B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_ADDRESS_POSTAL_CODE_A = new PropTag(MapiType.PT_STRING8, 0x3A5B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_ADDRESS_STATE_OR_PROVINCE = new PropTag(MapiType.PT_UNICODE, 0x3A5C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_ADDRESS_STATE_OR_PROVINCE_W = new PropTag(MapiType.PT_UNICODE, 0x3A5C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_ADDRESS_STATE_OR_PROVINCE_A = new PropTag(MapiType.PT_STRING8, 0x3A5C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_ADDRESS_STREET = new PropTag(MapiType.PT_UNICODE, 0x3A5D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_ADDRESS_STREET_W = new PropTag(MapiType.PT_UNICODE, 0x3A5D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_ADDRESS_STREET_A = new PropTag(MapiType.PT_STRING8, 0x3A5D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_ADDRESS_POST_OFFICE_BOX = new PropTag(MapiType.PT_UNICODE, 0x3A5E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_ADDRESS_POST_OFFICE_BOX_W = new PropTag(MapiType.PT_UNICODE, 0x3A5E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HOME_ADDRESS_POST_OFFICE_BOX_A = new PropTag(MapiType.PT_STRING8, 0x3A5E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_ADDRESS_CITY = new PropTag(MapiType.PT_UNICODE, 0x3A5F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_ADDRESS_CITY_W = new PropTag(MapiType.PT_UNICODE, 0x3A5F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_ADDRESS_CITY_A = new PropTag(MapiType.PT_STRING8, 0x3A5F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_ADDRESS_COUNTRY = new PropTag(MapiType.PT_UNICODE, 0x3A60);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_ADDRESS_COUNTRY_W = new PropTag(MapiType.PT_UNICODE, 0x3A60);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_ADDRESS_COUNTRY_A = new PropTag(MapiType.PT_STRING8, 0x3A60);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_ADDRESS_POSTAL_CODE = new PropTag(MapiType.PT_UNICODE, 0x3A61);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_ADDRESS_POSTAL_CODE_W = new PropTag(MapiType.PT_UNICODE, 0x3A61);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_ADDRESS_POSTAL_CODE_A = new PropTag(MapiType.PT_STRING8, 0x3A61);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_ADDRESS_STATE_OR_PROVINCE = new PropTag(MapiType.PT_UNICODE, 0x3A62);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_ADDRESS_STATE_OR_PROVINCE_W = new PropTag(MapiType.PT_UNICODE, 0x3A62);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_ADDRESS_STATE_OR_PROVINCE_A = new PropTag(MapiType.PT_STRING8, 0x3A62);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_ADDRESS_STREET = new PropTag(MapiType.PT_UNICODE, 0x3A63);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_ADDRESS_STREET_W = new PropTag(MapiType.PT_UNICODE, 0x3A63);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_ADDRESS_STREET_A = new PropTag(MapiType.PT_STRING8, 0x3A63);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_ADDRESS_POST_OFFICE_BOX = new PropTag(MapiType.PT_UNICODE, 0x3A64);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_ADDRESS_POST_OFFICE_BOX_W = new PropTag(MapiType.PT_UNICODE, 0x3A64);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OTHER_ADDRESS_POST_OFFICE_BOX_A = new PropTag(MapiType.PT_STRING8, 0x3A64);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_STORE_PROVIDERS = new PropTag(MapiType.PT_BINARY, 0x3D00);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_AB_PROVIDERS = new PropTag(MapiType.PT_BINARY, 0x3D01);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_TRANSPORT_PROVIDERS = new PropTag(MapiType.PT_BINARY, 0x3D02);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DEFAULT_PROFILE = new PropTag(MapiType.PT_BOOLEAN, 0x3D04);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_AB_SEARCH_PATH = new PropTag(MapiType.PT_MV_BINARY, 0x3D05);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_AB_DEFAULT_DIR = new PropTag(MapiType.PT_BINARY, 0x3D06);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_AB_DEFAULT_PAB = new PropTag(MapiType.PT_BINARY, 0x3D07);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FILTERING_HOOKS = new PropTag(MapiType.PT_BINARY, 0x3D08);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SERVICE_NAME = new PropTag(MapiType.PT_UNICODE, 0x3D09);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SERVICE_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x3D09);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SERVICE_NAME_A = new PropTag(MapiType.PT_STRING8, 0x3D09);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SERVICE_DLL_NAME = new PropTag(MapiType.PT_UNICODE, 0x3D0A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SERVICE_DLL_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x3D0A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SERVICE_DLL_NAME_A = new PropTag(MapiType.PT_STRING8, 0x3D0A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SERVICE_ENTRY_NAME = new PropTag(MapiType.PT_STRING8, 0x3D0B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SERVICE_UID = new PropTag(MapiType.PT_BINARY, 0x3D0C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SERVICE_EXTRA_UIDS = new PropTag(MapiType.PT_BINARY, 0x3D0D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SERVICES = new PropTag(MapiType.PT_BINARY, 0x3D0E);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SERVICE_SUPPORT_FILES = new PropTag(MapiType.PT_MV_TSTRING, 0x3D0F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SERVICE_SUPPORT_FILES_W = new PropTag(MapiType.PT_MV_TSTRING, 0x3D0F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SERVICE_SUPPORT_FILES_A = new PropTag(MapiType.PT_MV_STRING8, 0x3D0F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SERVICE_DELETE_FILES = new PropTag(MapiType.PT_MV_TSTRING, 0x3D10);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SERVICE_DELETE_FILES_W = new PropTag(MapiType.PT_MV_TSTRING, 0x3D10);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SERVICE_DELETE_FILES_A = new PropTag(MapiType.PT_MV_STRING8, 0x3D10);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_AB_SEARCH_PATH_UPDATE = new PropTag(MapiType.PT_BINARY, 0x3D11);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PROFILE_NAME = new PropTag(MapiType.PT_UNICODE, 0x3D12);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PROFILE_NAME_A = new PropTag(MapiType.PT_STRING8, 0x3D12);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PROFILE_NAME_W = new PropTag(MapiType.PT_UNICODE, 0x3D12);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_IDENTITY_DISPLAY = new PropTag(MapiType.PT_UNICODE, 0x3E00);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_IDENTITY_DISPLAY_W = new PropTag(MapiType.PT_UNICODE, 0x3E00);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_IDENTITY_DISPLAY_A = new PropTag(MapiType.PT_STRING8, 0x3E00);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_IDENTITY_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x3E01);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RESOURCE_METHODS = new PropTag(MapiType.PT_LONG, 0x3E02);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RESOURCE_TYPE = new PropTag(MapiType.PT_LONG, 0x3E03);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_STATUS_CODE = new PropTag(MapiType.PT_LONG, 0x3E04);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_IDENTITY_SEARCH_KEY = new PropTag(MapiType.PT_BINARY, 0x3E05);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_OWN_STORE_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x3E06);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RESOURCE_PATH = new PropTag(MapiType.PT_UNICODE, 0x3E07);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RESOURCE_PATH_W = new PropTag(MapiType.PT_UNICODE, 0x3E07);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_RESOURCE_PATH_A = new PropTag(MapiType.PT_STRING8, 0x3E07);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_STATUS_STRING = new PropTag(MapiType.PT_UNICODE, 0x3E08);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_STATUS_STRING_W = new PropTag(MapiType.PT_UNICODE, 0x3E08);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_STATUS_STRING_A = new PropTag(MapiType.PT_STRING8, 0x3E08);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_X400_DEFERRED_DELIVERY_CANCEL = new PropTag(MapiType.PT_BOOLEAN, 0x3E09);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HEADER_FOLDER_ENTRYID = new PropTag(MapiType.PT_BINARY, 0x3E0A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REMOTE_PROGRESS = new PropTag(MapiType.PT_LONG, 0x3E0B);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REMOTE_PROGRESS_TEXT = new PropTag(MapiType.PT_UNICODE, 0x3E0C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REMOTE_PROGRESS_TEXT_W = new PropTag(MapiType.PT_UNICODE, 0x3E0C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REMOTE_PROGRESS_TEXT_A = new PropTag(MapiType.PT_STRING8, 0x3E0C);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_REMOTE_VALIDATE_OK = new PropTag(MapiType.PT_BOOLEAN, 0x3E0D);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTROL_FLAGS = new PropTag(MapiType.PT_LONG, 0x3F00);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTROL_STRUCTURE = new PropTag(MapiType.PT_BINARY, 0x3F01);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTROL_TYPE = new PropTag(MapiType.PT_LONG, 0x3F02);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DELTAX = new PropTag(MapiType.PT_LONG, 0x3F03);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DELTAY = new PropTag(MapiType.PT_LONG, 0x3F04);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_XPOS = new PropTag(MapiType.PT_LONG, 0x3F05);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_YPOS = new PropTag(MapiType.PT_LONG, 0x3F06);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_CONTROL_ID = new PropTag(MapiType.PT_BINARY, 0x3F07);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_INITIAL_DETAILS_PANE = new PropTag(MapiType.PT_LONG, 0x3F08);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PROP_ID_SECURE_MIN = 0x67F0L;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PROP_ID_SECURE_MAX = 0x67FFL;
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_FOLDER_CHILD_COUNT = new PropTag(MapiType.PT_LONG, 0x6638L);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_DEF_MSG_CLASS_W = new PropTag(MapiType.PT_UNICODE, 0x36E5);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_INTERNET_CPID = new PropTag(MapiType.PT_LONG, 0x3FDE);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_MESSAGE_CODEPAGE = new PropTag(MapiType.PT_LONG, 0x3FFD);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACHMENT_HIDDEN = new PropTag(MapiType.PT_BOOLEAN, 0x7FFE);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_HTML = new PropTag(MapiType.PT_BINARY, 0x1013);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_BODY_HTML = new PropTag(MapiType.PT_STRING8, 0x1013);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_InetMailOverrideFormat = new PropTag(MapiType.PT_LONG, 0x5902);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_INTERNET_MESSAGE_ID = new PropTag(MapiType.PT_UNICODE, 0x1035);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_INTERNET_MESSAGE_ID_W = new PropTag(MapiType.PT_UNICODE, 0x1035);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_INTERNET_MESSAGE_ID_A = new PropTag(MapiType.PT_STRING8, 0x1035);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_EMS_AB_PROXY_ADDRESSES = new PropTag(MapiType.PT_MV_TSTRING, 0x800F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_EMS_AB_PROXY_ADDRESSES_A = new PropTag(MapiType.PT_MV_STRING8, 0x800F);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ICON_INDEX = new PropTag(MapiType.PT_LONG, 0x1080);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SMTP_ADDRESS_A = new PropTag(MapiType.PT_STRING8, 0x39FE);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTACH_CONTENT_ID_A = new PropTag(MapiType.PT_STRING8, 0x3712);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_ATTR_HIDDEN = new PropTag(MapiType.PT_BOOLEAN, 0x10F4);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENDER_SMTP_ADDRESS = new PropTag(MapiType.PT_UNICODE, 0x5D01);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENDER_SMTP_ADDRESS_W = new PropTag(MapiType.PT_UNICODE, 0x5D01);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SENDER_SMTP_ADDRESS_A = new PropTag(MapiType.PT_STRING8, 0x5D01);
        #endregion

        #region ms_elec

        public static readonly string MapiAppointmentNamespaceId =
            "{00062002-0000-0000-C000-000000000046}";

        #region appt_form

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PidLidAppointmentStartWhole =
            (long) new PropTag(MapiType.PT_SYSTIME, 0x820DL);

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PidLidAppointmentEndWhole = (long) new PropTag(MapiType.PT_SYSTIME, 0x820EL);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PidLidCommonStart = (long) new PropTag(MapiType.PT_SYSTIME, 0x8516);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PidLidCommonEnd = (long) new PropTag(MapiType.PT_SYSTIME, 0x8517);

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PidLidAppointmentProposedStartWhole =
            (long) new PropTag(MapiType.PT_SYSTIME, 0x8250L);

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PidLidAppointmentProposedEndWhole =
            (long) new PropTag(MapiType.PT_SYSTIME, 0x8251L);

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PidLidAppointmentProposedDuration =
            (long) new PropTag(MapiType.PT_LONG, 0x8256L);

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PidLidAppointmentDuration = (long) new PropTag(MapiType.PT_LONG, 0x8213L);

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PidLidResponseStatus = (long) new PropTag(MapiType.PT_LONG, 0x8218L);

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PidLidLocation = (long) new PropTag(MapiType.PT_STRING8, 0x8208L);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_EMS_AB_HOME_MTA = (long) new PropTag(MapiType.PT_STRING8, 0x8007);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_PROFILE_HOME_SERVER = new PropTag(MapiType.PT_UNICODE, 0x662A);
        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long MC_STUB_SMASH = (long) new PropTag(MapiType.PT_STRING8, 0x80A2);

        #region policies/policies.idl

        public static readonly string MsePolicyNamespace = "{B55D71C5-BBAE-4E53-BCB6-CEF4CF948CE8}";

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long MSE_POLICY_TAG = (long) new PropTag(MapiType.PT_BINARY, 0x8001L);
        #endregion
        #endregion
        #endregion

        #region mse_external

        public static readonly string SmtpHeaderNamespaceId =
            "{00020386-0000-0000-C000-000000000046}";

        #endregion

        #region mapidefs

        public static readonly string MapiNamespaceId = "{00062008-0000-0000-C000-000000000046}";

        #endregion

        #region ccm/ccmmapi.h

        public static string CcmPolicyNamespaceId = "{00020329-0000-0000-C000-000000000046}";
        public static string CcmPolicyNamedProperty = "MC_CCM_POL";

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long AUTO_COMPLETE_TAG = (long) new PropTag(MapiType.PT_BINARY, 0x7C09);

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public static readonly long PR_SECURITY_FLAGS = (long) new PropTag(MapiType.PT_LONG, 0x6E01);

        public enum SecurityFlag
        {
            NoEncryptNoSign,
            Encrypt,
            Sign,
            EncryptAndSign
        }

        #endregion
    }
}
