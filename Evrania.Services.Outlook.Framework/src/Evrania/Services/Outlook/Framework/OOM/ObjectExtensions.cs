/*
 * Lenient parsers that turn an object's ToString text into a long, int or bool, plus a disposable
 * wrapper that reads a recipient's SMTP address through a SafePropertyAccessor.
 */
using System;

namespace Evrania.Services.Outlook.Framework.OOM {
    public static class ObjectExtensions {
        /// <summary>
        /// A failed parse returns the type's default, so "12x" gives 0 and "yes" gives false. A
        /// null value throws when ToString is called on it.
        /// </summary>
        public static long ToLong(this object value) {
            long.TryParse(value.ToString(), out var result);
            return result;
        }

        public static int ToInt(this object value) {
            int.TryParse(value.ToString(), out var result);
            return result;
        }

        public static bool ToBool(this object value) {
            bool.TryParse(value.ToString(), out var result);
            return result;
        }
    }

    public class SafeRecipientItem : IDisposable {
        private readonly SafePropertyAccessor _safePropertyAccessor;

        public SafeRecipientItem(object unsafeItem) {
            _safePropertyAccessor = new SafePropertyAccessor(unsafeItem);
        }

        public string SmtpAddress => _safePropertyAccessor.GetProperty<string>(Mapi.MapiTags.PR_SMTP_ADDRESS_A);

        public void Dispose() {
            _safePropertyAccessor.Dispose();
        }
    }
}
