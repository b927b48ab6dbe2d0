/*
 * Constants shared across the tool, including the password mask character and the settings file
 * name.
 */
namespace MSW_Customization_Tool {
    internal static class Global {
        public const char PasswordChar   = '●';
        public const string XmlFileName  = "config.xml";
        public const string McxPassword  = "<MCX_PASSWORD>";
    }
}
