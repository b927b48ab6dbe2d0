using System;
using System.Collections.Generic;

namespace Evrania.Services.Common
{
    /// <summary>
    /// One named switch and the ordered list of values that followed it on the command line.
    /// </summary>
    public class CommandValue
    {
        #region Data member
        public List<String> c_values;
        private String c_name = String.Empty;

        #endregion

        #region Public members
        public CommandValue(String name)
        {
            // A switch must have a name, because it becomes the dictionary key and appears in
            // error messages.
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            c_name = name;
            c_values = new List<String>();
        }

        /// <summary>
        /// Gets the name of this command argument
        /// </summary>
        public string Name
        {
            get { return c_name; }
        }

        /// <summary>
        /// Adds the specified value to the collection of values for this command argument
        /// </summary>
        /// <param name="value"></param>
        public void Add(String value)
        {
            c_values.Add(value);
        }

        /// <summary>
        /// Gets the number of values stored for this command argument
        /// </summary>
        public int Count
        {
            get { return c_values.Count; }
        }

        /// <summary>
        /// Indicates whether this command argument has any values
        /// </summary>
        public bool HasValue
        {
            get { return Count > 0; }
        }

        /// <summary>
        /// list every argument that is stored in this collection.
        /// </summary>
        public IEnumerable<String> Values
        {
            get
            {
                foreach (String value in c_values)
                    yield return value;
            }
        }

        /// <summary>
        /// Gets the first value associated with this command
        /// </summary>
        /// <exception cref="CommandValueNotFoundException"/>
        /// <remarks>This is the same as this[0]</remarks>
        public string Value
        {
            get
            {
                if (HasValue)
                    return this[0];

                // Typed accessors all go through Value, so a switch with no values throws here
                // before any conversion.
                throw new CommandValueNotFoundException(Name);
            }
        }

        /// <summary>
        /// Gets the value of this command argument at the specified index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public string this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                    throw new IndexOutOfRangeException();

                return c_values[index];
            }
        }

        /// <summary>
        /// Gets the first value stored with this command argument, or throws an exception if there are no values
        /// </summary>
        /// <returns></returns>
        public String ValueAsString
        {
            get { return this.Value; }
        }

        /// <summary>
        /// Joins all values with single spaces. For example, [a, b, c] gives "a b c", and a single
        /// value is returned unchanged.
        /// </summary>
        public String ValueAsConcatString
        {
            get
            {
                if (!HasValue)
                    throw new CommandValueNotFoundException(Name);

                if (Count == 1)
                    return Value;

                // if we have more than one value, we'll concat them into one string
                String result = String.Empty;
                foreach (String str in c_values)
                    result = result + str + " ";

                // Trim removes the trailing separator, and also any outer whitespace in the first
                // or last value.
                return result.Trim();
            }
        }

        /// <summary>
        /// Gets the first value stored with this command argument as a DateTime, or throws an exception if there are no values
        /// or a proper DateTime value cannot be parsed
        /// </summary>
        public DateTime ValueAsDateTime
        {
            // Convert uses the current culture, so the accepted date layouts depend on the
            // machine's settings.
            get { return Convert.ToDateTime(Value); }
        }

        /// <summary>
        /// Gets the first value stored with this command argument as a bool, or throws an exception if there are no values
        /// or a proper bool value cannot be parsed
        /// </summary>
        public bool ValueAsBool
        {
            get
            {
                // Accepts true/on/yes and false/off/no, ignoring case. Any other word throws
                // InvalidCastException.
                if (StringUtils.CiEquals(Value, "true")
                    || StringUtils.CiEquals(Value, "on")
                    || StringUtils.CiEquals(Value, "yes"))
                    return true;

                if (StringUtils.CiEquals(Value, "false")
                    || StringUtils.CiEquals(Value, "off")
                    || StringUtils.CiEquals(Value, "no"))
                    return false;

                throw new InvalidCastException();
            }
        }

        /// <summary>
        /// Gets the first value stored with this command argument as an Int16, or throws an exception if there are no values
        /// or a proper Int16 value cannot be parsed
        /// </summary>
        public Int16 ValueAsInt16
        {
            // Convert throws FormatException or OverflowException for bad or out-of-range text.
            // For example, "40000" overflows Int16.
            get { return Convert.ToInt16(Value); }
        }

        /// <summary>
        /// Gets the first value stored with this command argument as an Int32, or throws an exception if there are no values
        /// or a proper Int32 value cannot be parsed
        /// </summary>
        public Int32 ValueAsInt32
        {
            get { return Convert.ToInt32(Value); }
        }

        /// <summary>
        /// Gets the first value stored with this command argument as an Int64, or throws an exception if there are no values
        /// or a proper Int64 value cannot be parsed
        /// </summary>
        public Int64 ValueAsInt64
        {
            get { return Convert.ToInt64(Value); }
        }
        #endregion

    }
}
