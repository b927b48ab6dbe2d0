/*
 * Converts between enum values and strings with awareness of XmlEnumAttribute names, reads
 * DescriptionAttribute text, lists enum values and builds resource keys. The attribute-aware
 * methods use reflection over the enum type's public static fields, which are its members.
 * TryParseEnum tries the member name first and falls back to XmlEnum names. ParseEnum turns a
 * failed try into a ParseException, and ToEnumXmlValue goes the other way, falling back to the
 * member name.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Xml.Serialization;

namespace Evrania.Services.Outlook.Extension.Common
{
    public static class EnumExtensions
    {
        public static String ToEnumXmlValue<T>(this T e)
            where T : struct, /* NOTE: the compiler fails without these conditions  */
                              /* delegate and enum constraints cannot be used!     */
                              IComparable, IFormattable, IConvertible
        {
            // Members are scanned in declaration order. The first one whose value equals e and
            // that carries an XmlEnum name wins. A matching member without the attribute does not
            // stop the scan, so another member with the same value can still supply the name.
            foreach (var info in typeof(T).GetFields(BindingFlags.Static | BindingFlags.Public))
            {
                if (((T)info.GetValue(null)).CompareTo(e) == 0)
                {
                    XmlEnumAttribute attr =
                        Attribute.GetCustomAttribute(info, typeof(XmlEnumAttribute)) as XmlEnumAttribute;
                    if (attr != null)
                    {
                        return attr.Name;
                    }
                }
            }

            /* Nothing with XmlAttribute found, default to name of enum */
            return e.ToString(CultureInfo.InvariantCulture);
        }
        public static T? TryParseEnum<T>(this string value, bool ignoreCase = false)
            where T : struct, /* NOTE: the compiler fails without these conditions  */
                              /* delegate and enum constraints cannot be used!     */
                              IComparable, IFormattable, IConvertible
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException(typeof(T).Name + " must be an enumerated type");
            }

            T eValue;
            // Enum.TryParse also accepts numeric strings, so "2" succeeds even when no member has
            // value 2; the attribute lookup runs only when this fails.
            if (Enum.TryParse(value, ignoreCase, out eValue))
            {
                return eValue;
            }

            /* There is no value for this, check for attributes */
            foreach (var info in typeof(T).GetFields(BindingFlags.Static | BindingFlags.Public))
            {
                XmlEnumAttribute attr =
                    Attribute.GetCustomAttribute(info, typeof(XmlEnumAttribute)) as XmlEnumAttribute;
                // String.Compare with a bool is culture-sensitive, and ignoreCase applies here as
                // well.
                if (attr != null && String.Compare(attr.Name, value, ignoreCase) == 0)
                {
                    return ((T?)info.GetValue(null));
                }
            }
            return null;
        }

        public static T ParseEnum<T>(this string value, bool ignoreCase = false)
            where T : struct, /* NOTE: the compiler fails without these conditions  */
                              /* delegate and enum constraints cannot be used!     */
                              IComparable, IFormattable, IConvertible
        {
            T? val = value.TryParseEnum<T>(ignoreCase);

            if (val.HasValue)
            {
                return val.Value;
            }

            throw new ParseException(string.Format("failed to parse value: {0} as type {1}", value, typeof(T)));
        }

        /// <summary>
        /// Returns the first DescriptionAttribute text of the field named by ToString(), or
        /// ToString() itself when the field has none.
        /// </summary>
        public static string DescriptionAttr<T>(this T source)
        {
            FieldInfo fi = source.GetType().GetField(source.ToString());
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes != null && attributes.Length > 0)
            {
                return attributes[0].Description;
            }
            else
            {
                return source.ToString();
            }
        }
        public static System.Collections.Generic.List<T> GetEnumList<T>()
        {
            // Enum.GetValues throws ArgumentException when T is not an enum type.
            T[] values = (T[])Enum.GetValues(typeof(T));
            return new System.Collections.Generic.List<T>(values);
        }

        /// <summary>
        /// Resource keys will be like "{Enum type name}_{enum value}", eg. "PingStatus_Success"
        /// </summary>
        public static string ToResourceKey(this Enum enumValue, string optionalPrefix = null)
        {
            // A null prefix formats as empty, so "Ui_" with PingStatus.Success gives
            // "Ui_PingStatus_Success".
            return string.Format("{0}{1}_{2}", optionalPrefix, enumValue.GetType().Name, enumValue);
        }
    }
}
