// Stand-in for Pahvant.MSI's Record (Pahvant.MSI): numbered string fields, 1-based, used for a view's rows and
// for the values of its `?` parameters (029 MsiDao: new Record(n), SetString, GetString).
namespace Pahvant.MSI
{
    using System;

    public class Record
    {
        private readonly string[] _fields;

        public Record(int fieldCount)
        {
            _fields = new string[fieldCount + 1];
        }

        public int FieldCount
        {
            get { return _fields.Length - 1; }
        }

        /// <summary>
        /// The field's text; a null field gives an empty string.
        /// </summary>
        public string GetString(int field)
        {
            CheckField(field);
            return _fields[field] ?? string.Empty;
        }

        /// <summary>
        /// An empty string stores null, as in Windows Installer.
        /// </summary>
        public void SetString(int field, string value)
        {
            CheckField(field);
            _fields[field] = string.IsNullOrEmpty(value) ? null : value;
        }

        internal string this[int field]
        {
            get { return _fields[field]; }
        }

        private void CheckField(int field)
        {
            if (field < 0 || field > FieldCount)
            {
                throw new ArgumentOutOfRangeException("field", field, "The record has " + FieldCount + " fields.");
            }
        }
    }
}
