// Stand-in for NData's EZData.Collection / Collection<T>: a list of item contexts shown by an NguiItemsSourceBinding.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EZData
{
    /// <summary>
    /// Untyped face of a collection, as the items-source binding sees it. Reposition and CenterItem
    /// only ask the bound list view to lay out its rows again or to centre one row.
    /// </summary>
    public abstract class Collection
    {
        public event Action<int, Context> OnItemInsert;
        public event Action OnItemsClear;
        public event Action<int> OnSelectionChange;
        public event Action OnReposition;
        public event Action<int> OnCenterItem;

        private readonly bool _autoSelect;
        private int _selectedIndex = -1;

        protected Collection(bool autoSelect)
        {
            _autoSelect = autoSelect;
        }

        public abstract int Count { get; }

        public abstract Context GetBaseItem(int index);

        public int SelectedIndex
        {
            get { return _selectedIndex; }
        }

        public void SelectItem(int index)
        {
            if (index < -1 || index >= Count || index == _selectedIndex)
                return;
            _selectedIndex = index;
            if (OnSelectionChange != null)
                OnSelectionChange(index);
        }

        public void Reposition()
        {
            if (OnReposition != null)
                OnReposition();
        }

        /// <summary>
        /// Coroutine: waits delay seconds (the rows are made and laid out meanwhile), then has the
        /// view centre the row at index; an index out of range centres nothing.
        /// </summary>
        public IEnumerator CenterItem(int index, float delay)
        {
            yield return new WaitForSeconds(delay);
            if (index >= 0 && index < Count && OnCenterItem != null)
                OnCenterItem(index);
        }

        protected void ItemInserted(int index, Context item)
        {
            if (OnItemInsert != null)
                OnItemInsert(index, item);
            if (_autoSelect && _selectedIndex < 0)
                SelectItem(index);
        }

        protected void ItemsCleared()
        {
            _selectedIndex = -1;
            if (OnItemsClear != null)
                OnItemsClear();
        }
    }

    public class Collection<T> : Collection where T : Context
    {
        private readonly List<T> _items = new List<T>();

        public Collection(bool autoSelect) : base(autoSelect)
        {
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        public T GetItem(int index)
        {
            return _items[index];
        }

        public override Context GetBaseItem(int index)
        {
            return _items[index];
        }

        public void Add(T item)
        {
            _items.Add(item);
            ItemInserted(_items.Count - 1, item);
        }

        public void Clear()
        {
            _items.Clear();
            ItemsCleared();
        }
    }
}
