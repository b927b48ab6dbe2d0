/*
 * Collects text fields and checks whether each holds at least one term of two or more characters,
 * after quotes, apostrophes and asterisks are removed. Fields enter through three add methods that
 * filter differently. ValidateFields then runs ValidateField over the whole list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Evrania.Services.Outlook.Extension.FieldValidators
{
    public abstract class FieldValidatorBase
    {
        /// <summary>
        /// This is used as a lower bound: a term passes when its length is at least this value.
        /// </summary>
        public const int MaximumFieldLength = 2;
        readonly List<string> fields;

        protected FieldValidatorBase()
        {
            fields = new List<string>();
        }

        public virtual bool ValidateFields(bool checkNullOrWhitespace = false)
        {
            // An empty list passes. Null and whitespace fields are rejected up front only when
            // checkNullOrWhitespace is true, and it defaults to false here.
            if (fields.Any(f => !ValidateField(f, checkNullOrWhitespace)))
            {
                return false;
            }

            return true;
        }

        public virtual bool ValidateField(string fieldText, bool checkNullOrWhiteSpace = true)
        {
            if (checkNullOrWhiteSpace && string.IsNullOrWhiteSpace(fieldText))
            {
                return false;
            }

            // A null fieldText reaching this point gives an empty builder, so the field fails the
            // length check below.
            string curedFieldText = new StringBuilder(fieldText)
                .Replace("\"", string.Empty)
                .Replace("'", string.Empty)
                .Replace("*", string.Empty)
                .ToString();

            string[] terms = { curedFieldText };
            if (curedFieldText.Contains(" ")) 
            {
                terms = curedFieldText.Split(' ');
                terms = terms.Where(term => term.Length > 0).ToArray();
            }

            // For example, "a b" splits into a and b and fails, while *ab* becomes ab and passes.
            return terms.Any(term => term.Length >= MaximumFieldLength);
        }
         
        public virtual void AddField(string fieldText)
        {
            if (string.IsNullOrWhiteSpace(fieldText))
            {
                return;
            }

            fields.Add(fieldText);
        }

        public virtual void AddFields(IEnumerable<string> fieldList)
        {
            if (fieldList == null)
            {
                return;
            }

            // Items are added unfiltered, so unlike AddField this can put null or blank entries in
            // the list.
            fields.AddRange(fieldList);      
        }

        public virtual void AddFieldNullCheck(string fieldText)
        {
            if (fieldText == null)
            {
                return;
            }

            // Only null is dropped; empty and whitespace text is kept.
            fields.Add(fieldText);
        }

        /// <summary>
        /// On an empty list both properties are true, since All holds when there are no elements.
        /// </summary>
        public virtual bool AreFieldsNull => fields.All(f => f == null);

        public virtual bool AreFieldsNullOrWhitespace => fields.All(string.IsNullOrWhiteSpace);

        public IEnumerable<string> Fields => fields;

        public void Clear()
        {
            fields.Clear();
        }
    }
}
