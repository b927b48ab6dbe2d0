/*
 * Copies property values from a raw API object onto a new instance of a target type by reflection.
 * Each constructor runs the mapping at once and stores the result in Instance for one object or
 * Instances for a sequence. Without a map, properties are paired by identical name, and DateTime
 * targets are parsed from string or long sources. With a map, each source name is copied onto its
 * mapped target name with no conversion. A failure on one property is logged and skipped; a
 * failure creating the target makes the result default(TK).
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data.Mapping
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Common;
    using Logging;

    /// <summary>
    /// Converts raw API objects to easier to use concrete objects.
    /// </summary>
    public class RawClassMapper<T, TK>
    {
        /// <summary>
        /// Set only by the single-object constructors; stays default(TK) when a sequence was
        /// mapped.
        /// </summary>
        public TK Instance { get; private set; }
        /// <summary>
        /// Set only by the sequence constructors; stays null for a null sequence or when a single
        /// object was mapped.
        /// </summary>
        public IEnumerable<TK> Instances { get; private set; }
        private readonly ILog _log = LogFactory.GetLogger(typeof(RawClassMapper<T, TK>));

        public RawClassMapper(T rawApiClass)
        {
            Instance = CreatedMappedInstance(rawApiClass);
        }

        public RawClassMapper(IEnumerable<T> rawApiClass)
        {
            if (rawApiClass == null)
            {
                return;
            }
            // ToList runs the mapping here, so later reads of Instances do not map again. A null
            // item yields a default(TK) entry.
            var items = rawApiClass.Select(CreatedMappedInstance).ToList();
            Instances = items;
        }

        public RawClassMapper(T rawApiClass, Dictionary<string, string> customPropertyMap)
        {
            Instance = CreatedCustomMappedInstance(rawApiClass, customPropertyMap);
        }

        public RawClassMapper(IEnumerable<T> rawApiClass, Dictionary<string, string> customPropertyMap)
        {
            if (rawApiClass == null)
            {
                return;
            }
            var items = rawApiClass.Select(i => CreatedCustomMappedInstance(i, customPropertyMap)).ToList();
            Instances = items;
        }

        private TK CreatedMappedInstance(T rawApiClass)
        {
            // Null input, or for a value-type T an instance equal to default(T), maps to
            // default(TK).
            if (EqualityComparer<T>.Default.Equals(rawApiClass, default(T)))
            {
                return default(TK);
            }
            try
            {
                // TK needs a public parameterless constructor; otherwise this throws and the outer
                // catch returns default(TK).
                var convertedObject = Activator.CreateInstance<TK>();
                // Properties are read from the runtime type, so members of a type derived from T
                // are included.
                var sourceProperties = rawApiClass.GetType().GetProperties();
                Type destinationType = convertedObject.GetType();

                // A source with no public properties yields default(TK) rather than an empty
                // target.
                if (!sourceProperties.Any())
                {
                    return default(TK);
                }

                foreach (PropertyInfo sourceProperty in sourceProperties)
                {
                    try
                    {
                        // Names must match exactly; a source property with no target of the same
                        // name is ignored.
                        PropertyInfo targetProperty = destinationType.GetProperty(sourceProperty.Name);
                        if (targetProperty == null)
                        {
                            continue;
                        }
                        object value = sourceProperty.GetValue(rawApiClass, null);

                        // A DateTime target takes a string source through GetTimeFromApiDateTime
                        // below, so blank text becomes DateTime.MinValue. A long source is turned
                        // into text and parsed by FromEvraniaDateTime. Any other source type falls
                        // through to a direct set.
                        if (targetProperty.PropertyType == typeof(DateTime))
                        {
                            if (sourceProperty.PropertyType == typeof(string))
                            {
                                targetProperty.SetValue(convertedObject, GetTimeFromApiDateTime(value as string), null);
                                continue;
                            }
                            if (sourceProperty.PropertyType == typeof(long))
                            {
                                targetProperty.SetValue(convertedObject, value.ToString().FromEvraniaDateTime(), null);
                                continue;
                            }
                        }

                        // A direct set needs a compatible type. A type mismatch or a read-only
                        // target throws, and the catch below skips only this property.
                        targetProperty.SetValue(convertedObject, value, null);
                    }
                    catch (Exception ex)
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("CreatedMappedInstance, unable to set target property value. ", ex);
                        }
                    }
                }

                return convertedObject;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("CreatedMappedInstance, unable to map raw class {0} to target {1}. ",typeof(T), typeof(TK), ex);
                }             
            }
            return default(TK);
        }

    

        private TK CreatedCustomMappedInstance(T rawApiClass, Dictionary<string, string> customPropertyMap)
        {
            // A null map yields default(TK), even for a non-null source.
            if (customPropertyMap == null)
            {
                return default(TK);
            }

            if (EqualityComparer<T>.Default.Equals(rawApiClass, default(T)))
            {
                return default(TK);
            }
            try
            {
                var convertedObject = Activator.CreateInstance<TK>();
                Type sourceType = rawApiClass.GetType();
                Type destinationType = convertedObject.GetType();

                // Keys name source properties and values name target properties:
                // {"Filename","Name"} copies the raw Filename into the target's Name.
                foreach (KeyValuePair<string, string> pair in customPropertyMap)
                {
                    try
                    {
                        PropertyInfo sourceProperty = sourceType.GetProperty(pair.Key);
                        if (sourceProperty == null)
                        {
                            continue;
                        }
                        PropertyInfo targetProperty = destinationType.GetProperty(pair.Value);
                        if (targetProperty == null)
                        {
                            continue;
                        }
                        object value = sourceProperty.GetValue(rawApiClass, null);
                        
                        // No date conversion happens on this path, so each mapped pair must
                        // already have compatible types.
                        targetProperty.SetValue(convertedObject, value, null);
                    }
                    catch (Exception ex)
                    {
                        if (_log.IsErrorEnabled)
                        {
                            _log.Error("CreatedMappedInstance, unable to set target property value. ", ex);
                        }
                    }
                }

                return convertedObject;
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("CreatedMappedInstance, unable to map raw class {0} to target {1}. ",typeof(T), typeof(TK), ex);
                }             
            }
            return default(TK);
        }

        /// <summary>
        /// Null, empty or blank text becomes DateTime.MinValue; other text goes to FromApiDateTime.
        /// </summary>
        private DateTime GetTimeFromApiDateTime(string dateTime)
        {
            if (!string.IsNullOrWhiteSpace(dateTime))
            {
                return dateTime.FromApiDateTime();
            }
            return DateTime.MinValue;
        }
    }
}
