/*
 * Base for converters from raw API types to client types. Subclasses supply single-item
 * conversion, and this class adds list conversion and shared date parsing.
 */
namespace Evrania.Services.Windows.CloudClient.Api.Data.Mapping
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public abstract class RawClassConverter<T, TK>
    {
        public abstract TK Convert(T rawClass);

        /// <summary>
        /// A null sequence gives an empty list. Each item is converted once, eagerly, through the
        /// subclass's Convert.
        /// </summary>
        public IEnumerable<TK> Convert(IEnumerable<T> msgRaw)
        {
            var items = new List<TK>();
            if (msgRaw == null)
            {
                return items;
            }
            items.AddRange(msgRaw.Select(Convert));
            return items;
        }

        
        /// <summary>
        /// A null, empty or blank date becomes DateTime.MinValue; any other text goes to
        /// FromApiDateTime.
        /// </summary>
        protected DateTime GetTimeFromApiDateTime(string dateTime)
        {
            if (!string.IsNullOrWhiteSpace(dateTime))
            {
                return dateTime.FromApiDateTime();
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Same rule, except a blank date becomes null, so callers can tell "no date" apart from a
        /// real one.
        /// </summary>
        protected DateTime? GetTimeFromApiDateTimeNullable(string dateTime)
        {
            if (!string.IsNullOrWhiteSpace(dateTime))
            {
                return dateTime.FromApiDateTime();
            }
            return null;
        }
    }
}
