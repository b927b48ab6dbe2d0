namespace System.Net
{
    public static class NetworkCredentialExtensions
    {
        /// <summary>
        /// Writes "user:password@domain", the layout Assign reads back.
        /// </summary>
        public static string AsString(this NetworkCredential credential)
        {
            return string.Format("{0}:{1}@{2}", credential.UserName, credential.Password, credential.Domain);
        }

        /// <summary>
        /// Null or empty text clears all three fields. Other text is split at its first ':' and last '@',
        /// and needs a ':' before an '@', or the substring call throws.
        /// </summary>
        public static void Assign(this NetworkCredential credential, string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                var colon = s.IndexOf(':');
                var at = s.LastIndexOf('@');
                credential.UserName = s.Substring(0, colon);
                credential.Password = s.Substring(colon + 1, at - colon - 1);
                credential.Domain = s.Substring(at + 1);
            }
            else
            {
                credential.UserName = null;
                credential.Password = null;
                credential.Domain = null;
            }
        }
    }
}
