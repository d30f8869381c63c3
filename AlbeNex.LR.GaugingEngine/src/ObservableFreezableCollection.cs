/*
 * An ObservableCollection that can be made read-only once: after Freeze, each mutation method
 * overridden here (insert, set, remove, clear, move) calls ThrowIfFrozen and throws before the
 * base class changes items or raises change events. Freezing cannot be undone, as no member clears
 * the flag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.GaugingEngine
{
    internal class ObservableFreezableCollection<T> : ObservableCollection<T>, IFreezable
    {
        public ObservableFreezableCollection()
        {
        }

        public ObservableFreezableCollection(List<T> list) : base(list)
        {
        }

        public ObservableFreezableCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        /// <summary>
        /// This hides the base Move; it checks the flag itself, and base.Move reaches MoveItem,
        /// which checks again.
        /// </summary>
        public void Move(int oldIndex, int newIndex)
        {
            ThrowIfFrozen();
            base.Move(oldIndex, newIndex);
        }

        protected override void ClearItems()
        {
            ThrowIfFrozen();
            base.ClearItems();
        }

        protected override void InsertItem(int index, T item)
        {
            ThrowIfFrozen();
            base.InsertItem(index, item);
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            ThrowIfFrozen();
            base.MoveItem(oldIndex, newIndex);
        }

        protected override void RemoveItem(int index)
        {
            ThrowIfFrozen();
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, T item)
        {
            ThrowIfFrozen();
            base.SetItem(index, item);
        }

        private bool _isFrozen;
        public bool IsFrozen
        {
            get { return _isFrozen; }
        }

        public void Freeze()
        {
            if (!_isFrozen)
            {
                _isFrozen = true;
                // The notice is raised only on the first Freeze; later calls do nothing.
                OnPropertyChanged(new PropertyChangedEventArgs("IsFrozen"));
            }
        }

        protected void ThrowIfFrozen()
        {
            // The exception is passed through ExceptionHelper.Log at Error level and the returned
            // value is thrown.
            if (IsFrozen)
                throw ExceptionHelper.Log(new FrozenObjectException(null), null, LogLevel.Error);
        }
    }
}
