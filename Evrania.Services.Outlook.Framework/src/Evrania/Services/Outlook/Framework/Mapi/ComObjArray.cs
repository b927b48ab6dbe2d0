/*
 * Enumerates a COM-backed collection as TItem values, skipping elements that SetCurrentItem
 * rejects (by default any element not of type TItem). The instance is its own enumerator:
 * GetEnumerator resets it and returns this, MoveNext releases the previous item before advancing,
 * and Dispose releases both the collection and the current item. A foreach disposes its
 * enumerator, so finishing a foreach over this object also releases the wrapped collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evrania.Logging;

namespace Evrania.Services.Outlook.Framework.Mapi
{
    public class ComObjArray<TItem> : IEnumerable<TItem>, IEnumerator<TItem> where TItem : class
    {
        protected static readonly ILog _log = Log.Default.GetLogger<ComObjArray<TItem>>();

        private readonly IEnumerable _array;

        protected IEnumerator _arrayEnumerator;

        protected TItem _currentItem;

        public ComObjArray(IEnumerable array)
        {
            if (array == null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            _array = array;
        }

        public void Dispose()
        {
            ComObj<TItem>.SafeRelease(_array);

            if (_currentItem != null)
            {
                ComObj<TItem>.SafeRelease(_currentItem);
            }
        }

        public IEnumerator<TItem> GetEnumerator()
        {
            Reset();
            return this;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Derived classes override this to filter elements; returning false makes MoveNext skip
        /// the element.
        /// </summary>
        protected virtual bool SetCurrentItem()
        {
            if (_arrayEnumerator.Current is TItem)
            {
                _currentItem = (TItem)_arrayEnumerator.Current;
                return true;
            }

            return false;
        }

        public bool MoveNext()
        {
            // An item handed out earlier is released here, so callers must not keep it past the
            // next MoveNext.
            if (_currentItem != null)
            {
                ComObj<TItem>.SafeRelease(_currentItem);
            }

            _currentItem = null;
            // The enumerator stays null until Reset or GetEnumerator has run, and until then
            // MoveNext returns false.
            if (_arrayEnumerator != null)
            {
                while (_arrayEnumerator.MoveNext())
                {
                    if (SetCurrentItem())
                    {
                        break;
                    }
                }

                if (_currentItem != null)
                {
                    return true;
                }
            }

            return false;
        }

        public void Reset()
        {
            if (_array != null)
            {
                _arrayEnumerator = _array.GetEnumerator();
                if (_arrayEnumerator != null)
                {
                    _arrayEnumerator.Reset();
                }
            }

            _currentItem = null;
        }

        public TItem Current => _currentItem;

        object IEnumerator.Current => Current;
    }
}
