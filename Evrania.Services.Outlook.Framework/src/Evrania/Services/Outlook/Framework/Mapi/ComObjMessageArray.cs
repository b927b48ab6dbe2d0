/*
 * Narrows ComObjArray to elements whose late-bound MessageClass starts with the given base, so a
 * base of "IPM.Note" accepts both "IPM.Note" and "IPM.Note.Custom". If reading, comparing or
 * casting throws, as it does with a null class, a null base or an element lacking the property,
 * the base type check judges the element instead.
 */
using System;
using System.Collections;

namespace Evrania.Services.Outlook.Framework.Mapi
{
    public class ComObjMessageArray<TItem> : ComObjArray<TItem> where TItem : class
    {
        private readonly string _messageClassBase;
        public ComObjMessageArray(IEnumerable array, string messageClassBase) : base(array) {
            _messageClassBase = messageClassBase;
        }

        protected override bool SetCurrentItem()
        {
            try
            {
                dynamic item = _arrayEnumerator.Current;

                string messageClass = item.MessageClass;
                if (messageClass.StartsWith(_messageClassBase))
                {
                    _currentItem = (TItem)_arrayEnumerator.Current;
                    return true;
                }

                return false;
            }
            catch
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("ComObjMessageArray: Unable to compare MessageClass, using base implementation.");
                }

                return base.SetCurrentItem();
            }
        }
    }
}
