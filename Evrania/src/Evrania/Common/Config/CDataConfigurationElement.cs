/*
 * Lets a configuration element store one of its properties as a CDATA text block inside the
 * element instead of as an attribute. The constructor uses reflection to find the property marked
 * with CDataConfigurationPropertyAttribute and records its configuration name. The serialize and
 * deserialize overrides then handle every other property as an attribute and that one as element
 * text. When no such property is found, they fall back to the base ConfigurationElement behaviour.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.Xml;

namespace Evrania.Common.Config
{
    public class CDataConfigurationElement : ConfigurationElement
    {
        /// <summary>
        /// Configuration key of the CDATA property, or null when none is marked. Null makes both
        /// overrides defer to the base class. If several properties are marked, the last one in
        /// GetProperties order wins.
        /// </summary>
        private readonly string _cDataConfigurationPropertyName;

        public CDataConfigurationElement()
        {
            var properties = this.GetType().GetProperties();
            var propertiesWithCdataCount = 0;
            var subconfigCount = 0;
            for (var i = 0; i < properties.Length; i++)
            {
                var propertyInfo = properties[i];
                var attributes = getAttributes<ConfigurationPropertyAttribute>(propertyInfo);
                var cdataAttributes = getAttributes<CDataConfigurationPropertyAttribute>(propertyInfo);
                var isSubconfig = attributes.Length != 0;
                var isCdata = cdataAttributes.Length != 0;

                if (isSubconfig && propertyInfo.PropertyType.IsSubclassOf(typeof(ConfigurationElement)))
                {
                    subconfigCount++;
                }

                if (isCdata)
                {
                    ++propertiesWithCdataCount;
                    // The name comes from the ConfigurationPropertyAttribute, so it matches the
                    // key used in the Properties collection and the this[] indexer.
                    _cDataConfigurationPropertyName = attributes[0].Name;
                }
            }
        }

        private T[] getAttributes<T>(PropertyInfo property) where T : Attribute
        {
            var attributes = property.GetCustomAttributes(typeof(T), true);

            // GetCustomAttributes with typeof(T) returns only T instances, so each cast through ae
            // succeeds.
            return Array.ConvertAll(attributes, ae<T>);
        }

        protected override bool SerializeElement(XmlWriter writer, bool serializeCollectionKey)
        {
            bool serializeState;

            if (String.IsNullOrEmpty(_cDataConfigurationPropertyName))
            {
                serializeState = base.SerializeElement(writer, serializeCollectionKey);
            }
            else
            {
                foreach (ConfigurationProperty p in Properties)
                {
                    var name = p.Name;
                    var typeConverter = p.Converter;
                    var value = typeConverter.ConvertToString(this[name]);
                    if (name != _cDataConfigurationPropertyName)
                    {
                        writer.WriteAttributeString(name, value);
                    }
                }
                var cdataProperty = Properties[_cDataConfigurationPropertyName];
                // The text is written after the attribute loop because an XmlWriter accepts
                // attributes only before element content.
                writer.WriteCData(cdataProperty.Converter.ConvertToString(this[_cDataConfigurationPropertyName]));
                serializeState = true;
            }
            return serializeState;
        }

        protected override void DeserializeElement(XmlReader reader, bool serializeCollectionKey)
        {
            if (String.IsNullOrEmpty(_cDataConfigurationPropertyName))
            {
                base.DeserializeElement(reader, serializeCollectionKey);
                return;
            }

            // Attributes are read before the text block, because ReadString moves the reader past
            // the start tag.
            foreach (ConfigurationProperty p in Properties)
            {
                var name = p.Name;
                if (name != _cDataConfigurationPropertyName)
                {
                    // An absent attribute leaves the property at its current value.
                    var attribute = reader.GetAttribute(name);
                    if (attribute != null)
                    {
                        this[name] = p.Converter.ConvertFromString(attribute);
                    }
                }
            }
            var value = reader.ReadString();
            // Surrounding whitespace is trimmed, so "\n  SELECT 1\n" is stored as "SELECT 1".
            this[_cDataConfigurationPropertyName] = value.Trim();

            // Consumes the closing tag so the caller's reader is positioned after this element.
            reader.ReadEndElement();
        }

        private static T ae<T>(object o) where T : Attribute { return o as T; }
    }
}
