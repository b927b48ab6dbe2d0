namespace Evrania.Services.Outlook.Extension.ArchiveSearch
{
    using System;

    using Evrania.Services.Windows.Interfaces.Data.ArchiveQuery;

    /// <summary>
    /// Helper object for reading Correlation Insights Meta Tags
    /// </summary>
    public class CicAssMetaTag
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CicAssMetaTag"/> class
        /// </summary>
        /// <param name="conditional">The conditional container to read</param>
        public CicAssMetaTag(QueryConditionalContainer conditional)
        {
            // The container constructor throws for a missing meta string, so every conditional
            // read through it must carry one.
            if (conditional == null)
            {
                throw new ArgumentNullException("conditional");
            }

            if (string.IsNullOrWhiteSpace(conditional.CicAssMeta))
            {
                // Null and empty meta strings both raise ArgumentNullException here, not a
                // FormatException.
                throw new ArgumentNullException("cicassmeta");
            }

            this.Deconstruct(conditional.CicAssMeta);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CicAssMetaTag"/> class
        /// </summary>
        /// <param name="conditional">The conditional to read</param>
        public CicAssMetaTag(QueryConditional conditional)
        {
            if (conditional == null)
            {
                throw new ArgumentNullException("conditional");
            }

            if (string.IsNullOrWhiteSpace(conditional.CicAssMeta))
            {
                throw new ArgumentNullException("cicassmeta");
            }

            this.Deconstruct(conditional.CicAssMeta);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CicAssMetaTag"/> class
        /// </summary>
        /// <param name="tag">The cicass tag string to read</param>
        public CicAssMetaTag(string tag)
        {
            if (string.IsNullOrWhiteSpace(tag))
            {
                throw new ArgumentNullException("tag");
            }

            this.Deconstruct(tag);
        }

        /// <summary>
        /// Gets the base identifier.
        /// </summary>
        public string Base { get; private set; }

        /// <summary>
        /// Gets the tag.
        /// </summary>
        public string Tag { get; private set; }

        /// <summary>
        /// Gets the field
        /// </summary>
        public string Field { get; private set; }

        /// <summary>
        /// Gets the split fields in the Field property
        /// </summary>
        public string[] Fields
        {
            get
            {
                return GetSplits(this.Field);
            }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        public string Type { get; private set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// Gets the split values in the Value property
        /// </summary>
        public string[] Values
        {
            get
            {
                return GetSplits(this.Value);
            }
        }

        /// <summary>
        /// Helper function to split up the value properties separated by a comma
        /// </summary>
        /// <param name="value">The value to split</param>
        /// <returns>A string array of the split tokens</returns>
        private string[] GetSplits(string value)
        {
            if (value == null)
            {
                return null;
            }

            // Empty entries are removed, so "a,,b" gives two tokens and "," gives an empty array,
            // while null stays null.
            return value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Breaks apart the incoming CICASSMETA string in to its components
        /// </summary>
        /// <param name="tag">The string to read</param>
        private void Deconstruct(string tag)
        {
            // split base identifier out
            var basesplit = tag.Split(new string[] { "::" }, StringSplitOptions.RemoveEmptyEntries);
            // More than one "::" also throws, so a base or parameter value must never contain
            // "::".
            if (basesplit.Length != 2)
            {
                throw new FormatException("tag is not recognised");
            }

            this.Base = basesplit[0];

            // split parameter identifier out
            var tagsplit = basesplit[1].Split(new char[] { '?' }, StringSplitOptions.RemoveEmptyEntries);
            // An empty part after "::" would already have been removed by the first split, so this
            // guards only the "?"-only case such as "bsc::?".
            if (tagsplit.Length == 0)
            {
                throw new FormatException("tag is not recognised");
            }

            // The tag name is the text before the first "?", e.g. "bsc::WithText?type=ContainsAll"
            // gives tag WithText and type ContainsAll.
            this.Tag = tagsplit[0];
            if (tagsplit.Length > 1)
            {
                // split parameters and their values
                for (int i = 1; i < tagsplit.Length; i++)
                {
                    string param = tagsplit[i];
                    if (string.IsNullOrWhiteSpace(param))
                    {
                        continue;
                    }

                    string[] paramsplit = param.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                    // A parameter needs exactly one "=" with text on both sides; a value
                    // containing "=" or an empty value such as "value=" is dropped.
                    if (paramsplit.Length == 2)
                    {
                        // Keys compare case-sensitively and unknown keys are ignored; a repeated
                        // key keeps the last value.
                        if (paramsplit[0] == "value")
                        {
                            this.Value = paramsplit[1];
                        }
                        else if (paramsplit[0] == "type")
                        {
                            this.Type = paramsplit[1];
                        }
                        else if (paramsplit[0] == "field")
                        {
                            this.Field = paramsplit[1];
                        }
                    }
                }
            }
        }
    }
}
