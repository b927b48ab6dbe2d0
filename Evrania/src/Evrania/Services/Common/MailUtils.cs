using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Evrania.Services.Common
{
    public class MailUtils
    {
	/// <summary>
	/// Has no anchors, so it matches an address anywhere inside a longer text; IsEmailRegex adds
	/// anchors for whole-string checks.
	/// </summary>
	private const string EmailPattern = @"(([a-zA-Z0-9!#$%&'\*\+\-/=\?\^_`\{\|\}\~])+\.)*([a-zA-Z0-9!#$%&'\*\+\-/=\?\^_`\{\|\}\~])+@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9_\-]+\.)+))([a-zA-Z]{2,8}|[0-9]{1,3})(\]?)";
               
	
	
	private static readonly Regex EmailRegex = new Regex(EmailPattern);
	private static readonly Regex IsEmailRegex = new Regex( @"^" + EmailPattern + @"$" );
	
	/// <summary>
	/// Return the last segment of a folder path
	/// e.g. for 1/2/4 returns "4"
	/// </summary>
	/// <param name="path"></param>
	/// <returns></returns>
	public static string GetFolderName( string path )
	{
	    if ( StringUtils.IsNullOrBlank( path ) )
	    {
		throw new ArgumentNullException( "path" );
	    }
	    
	    // Example: "1/2/4" gives "4". A path with no '/' or ending in '/' throws FormatException.
	    int lastindex = path.LastIndexOf( '/' );
	    if ( lastindex >= 0 && lastindex < ( path.Length - 1 ) )
	    {
		return path.Substring( lastindex + 1 );
	    }
	    
	    throw new FormatException( "invalid folder path" );
	}
	
	/// <summary>
	/// Return old path portion
	/// e.g. 1/2 destination is 1/2/4 the returns "1/2"
	/// </summary>
	/// <param name="path"></param>
	/// <returns></returns>
	public static string GetParentPath( string path )
	{
	    if ( StringUtils.IsNullOrBlank( path ) )
	    {
		throw new ArgumentNullException( "path" );
	    }
	    
	    int lastindex = path.LastIndexOf( '/' );
	    // Same rule as GetFolderName. Example: "1/2/4" gives "1/2"; "/4" gives an empty string.
	    if ( lastindex >= 0 && lastindex < ( path.Length - 1 ) )
	    {
		return path.Substring( 0, lastindex );
	    }
	    
	    throw new FormatException( "invalid folder path" );
	}

	/// <summary>
	/// Check that a sting is a valid email string example@domain.domain
	/// </summary>
	/// <param name="address">Address to test.</param>
	/// <returns> True if the given string contains a valid email address</returns>
	public static bool IsEmail( string address )
	{
	    // Null and empty return false before matching, since Regex.IsMatch throws on null.
	    if ( string.IsNullOrEmpty( address ) ) return false;
	    return IsEmailRegex.IsMatch( address );
	}
	
	/// <summary>
	/// Check that a sting contains a valid embedded email string example@domain.domain
	/// </summary>
	/// <param name="line">Text to test.</param>
	/// <returns> True if the text contains a valid email address</returns>
	public static bool ContainsEmail( string line )
	{
	    if ( string.IsNullOrEmpty( line ) ) return false;
	    return EmailRegex.Match( line ).Success;
	}
	
	/// <summary>
	/// Extracts the first email address from a given line
	/// </summary>
	/// <param name="line">Line starting with an email.</param>
	/// <returns>First email found in the given line</returns>
	public static string ExtractEmail( string line )
	{
	    // No match gives an empty string, never null.
	    if ( string.IsNullOrEmpty( line ) ) return string.Empty;
	    Match match = EmailRegex.Match( line );
	    
	    // test for an email in that line
	    if ( !match.Success ) return string.Empty;
	    
	    // return the email
	    return match.Value;
	}
	
	/// <summary>
	/// Test for a valid legacy DN
	/// </summary>
	/// <param name="legacydn"></param>
	/// <returns></returns>
	public static bool IsLegacyDn( string legacydn )
	{
	    if ( string.IsNullOrEmpty( legacydn ) ) return false;
	    if ( legacydn.Length < 3 ) return false;
	    // Case-insensitive, so "/O=" also counts.
	    return 0 == string.Compare( legacydn.Substring( 0, 3 ), "/o=", true );
	}
	
	/// <summary>
	/// Gets cn from legacydn
	/// </summary>
	/// <param name="legacydn"></param>
	/// <returns></returns>
	public static string ExtractLegacyDnName( string legacydn )
	{
	    // legacydn must not be null. The last "cn=" wins in any case, so
	    // "/o=x/cn=Recipients/cn=bob" gives "bob"; a trailing "cn=" gives an empty string.
	    int cnIndex = legacydn.LastIndexOf( "cn=", StringComparison.OrdinalIgnoreCase );
	    if ( cnIndex < 0 || ( cnIndex + 3 ) >= legacydn.Length )
	    {
		return string.Empty;
	    }
	    
	    return legacydn.Substring( cnIndex + 3 );
	}

        public static string CalculateMessageChash(string internetid, DateTime sent)
        {
            // Converted to UTC here because the FixedDate overload does no conversion itself. A
            // DateTime of unspecified kind is treated as local time by ToUniversalTime.
            return CalculateMessageChash(internetid, new FixedDate(sent.ToUniversalTime()));
        }

        /// <summary>
        /// Calculates chash based on a message's internetid and sent time.
        /// 
        /// WARNING:
        /// It's very important to note that handling of the FixedDate is very specific.
        /// You must provide the FixedDate in UTC time. No check or conversion will be
        /// done within this method. This is not very intuitive given the use of a generic
        /// parameter naming convention 'sent', but will work in accordance with the current
        /// implementation of the calculation itself as it relates to the rest of the code.
        /// </summary>
        public static string CalculateMessageChash(string internetid, FixedDate sent)
        {
            // SHA-1 of the trimmed id directly followed by the date text, with no separator,
            // lowercased. Changing trim, format or case changes every stored chash.
            return HashUtils.CalculateStringSha1(internetid.Trim() + sent.ToIso8601(false)).ToLower();
        }

        /// <summary>
        /// Calculates and UTC converts a string datetime which is parsable by either Rfc2822 or default .NET method before calculating the chash per the spec.
        /// </summary>
        public static string CalculateMessageChash(string internetid, string sent)
        {
            FixedDate date;

            // The RFC 2822 parse is tried first; the fallback DateTime.Parse throws
            // FormatException on text neither parser accepts.
            if (!Rfc2822Utils.TryParseDate(sent, out date, Rfc2822Impl.SimpleDateFormat))
            {
                // fallback parse using .NET, with conversion to UTC
                date = new FixedDate(DateTime.Parse(sent).ToUniversalTime());

            }

            return CalculateMessageChash(internetid, date);
        }


        /// <summary>
        /// Retrieves first and second parts from delimited(:) base64 string
        /// </summary>
        /// <param name="value">base64 string to split (second part may have invalid characters)</param>
        /// <param name="first">usually the userid for emailotg</param>
        /// <param name="second">usually the password for emailotg</param>
        /// <returns>true if splitted correctly</returns>
        public static bool GetComponents( string value, out string first, out string second )
        {
            first  = string.Empty;
            second = string.Empty;

            try
            {
                var basevalue = Encoding.UTF8.GetString( Convert.FromBase64String( value ) );

                var index = basevalue.IndexOf( ':' );
                // A colon at index 0 or no colon at all fails, so the first part is never empty;
                // the second part may be empty.
                if ( index < 1 || index > basevalue.Length - 1 ) return false;

                // split unencrypted string by ':'
                first  = basevalue.Substring( 0, index );
                second = basevalue.Substring( index + 1 );
            }
            catch
            {
                // Bad base64 lands here too, so the outs stay empty and the caller only sees
                // false.
                return false;
            }

            return true;
        }

        public static string DomainFromEmailAddress( string emailAddress )
        {
            var split = emailAddress.Split( '@' );
            
            if ( split.Length != 2 || string.IsNullOrEmpty( split[ 1 ] ) )
            {
                throw new FormatException( "invalid email address" );
            }
            
            return split[ 1 ];
        }
    }
}
