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
        /// Null or empty text clears all three fields. Other text needs at least three tokens after
        /// splitting, or the indexing throws.
        /// </summary>
        public static void Assign(this NetworkCredential credential, string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                var tokens = s.Split(':', '@');
                credential.UserName = tokens[0];
                credential.Password = tokens[1];
                credential.Domain = tokens[2];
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
