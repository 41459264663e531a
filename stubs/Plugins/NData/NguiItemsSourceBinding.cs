// Stand-in for NData's NguiItemsSourceBinding: one row, made from a template, per item of a collection.
using System.Collections.Generic;
using EZData;
using UnityEngine;

public class NguiItemsSourceBinding : NguiBinding
{
    /// <summary>
    /// The row; each copy gets an NguiItemDataContext holding its item.
    /// </summary>
    public GameObject _itemTemplate;

    private Collection _collection;
    private readonly List<GameObject> _rows = new List<GameObject>();

    protected override void Unbind()
    {
        base.Unbind();
        if (_collection != null)
        {
            _collection.OnItemInsert -= OnItemInsert;
            _collection.OnItemsClear -= OnItemsClear;
            _collection.OnSelectionChange -= OnItemSelected;
            _collection.OnReposition -= RepositionRows;
            _collection.OnCenterItem -= OnCenterItem;
            _collection = null;
        }
    }

    protected override void Bind()
    {
        base.Bind();
        NguiDataContext c = GetContext(Path);
        if (c == null)
            return;
        _collection = c.FindCollection(Path, this);
        if (_collection != null)
        {
            _collection.OnItemInsert += OnItemInsert;
            _collection.OnItemsClear += OnItemsClear;
            _collection.OnSelectionChange += OnItemSelected;
            _collection.OnReposition += RepositionRows;
            _collection.OnCenterItem += OnCenterItem;
        }
    }

    /// <summary>
    /// Makes the rows anew for the whole collection.
    /// </summary>
    protected override void OnChange()
    {
        base.OnChange();
        RemoveRows();
        if (_collection == null)
            return;
        for (int i = 0; i < _collection.Count; i++)
            MakeRow(i, _collection.GetBaseItem(i));
        RepositionRows();
    }

    /// <summary>
    /// A click on a row (forwarded by its NguiItemDataContext) selects its item.
    /// </summary>
    public void OnSelectionChange(GameObject row)
    {
        int index = _rows.IndexOf(row);
        if (_collection != null && index >= 0)
            _collection.SelectItem(index);
    }

    private void MakeRow(int index, Context item)
    {
        if (_itemTemplate == null)
        {
            Debug.LogWarning("NguiItemsSourceBinding: no item template on " + name);
            return;
        }
        GameObject row = (GameObject)Instantiate(_itemTemplate);
        Vector3 scale = _itemTemplate.transform.localScale;
        row.transform.parent = transform;
        row.transform.localPosition = Vector3.zero;
        row.transform.localScale = scale;
        row.SetActive(true);
        _rows.Insert(index, row);

        NguiItemDataContext data = row.GetComponent<NguiItemDataContext>();
        if (data == null)
            data = row.AddComponent<NguiItemDataContext>();
        data.SetContext(item);
        for (int i = index; i < _rows.Count; i++)
            _rows[i].GetComponent<NguiItemDataContext>().SetIndex(i);
        data.SetSelected(_collection.SelectedIndex == index);
    }

    private void RemoveRows()
    {
        foreach (GameObject row in _rows)
        {
            if (row != null)
            {
                row.transform.parent = null;
                Destroy(row);
            }
        }
        _rows.Clear();
    }

    private void OnItemInsert(int index, Context item)
    {
        MakeRow(index, item);
        RepositionRows();
    }

    private void OnItemsClear()
    {
        RemoveRows();
        RepositionRows();
    }

    private void OnItemSelected(int index)
    {
        for (int i = 0; i < _rows.Count; i++)
            _rows[i].GetComponent<NguiItemDataContext>().SetSelected(i == index);
    }

    /// <summary>
    /// Has the grid or table on this object lay the rows out again.
    /// </summary>
    private void RepositionRows()
    {
        gameObject.SendMessage("Reposition", SendMessageOptions.DontRequireReceiver);
    }

    private void OnCenterItem(int index)
    {
        UICenterOnChild center = GetComponent<UICenterOnChild>();
        if (center != null && index < _rows.Count)
            center.CenterOn(_rows[index].transform);
    }
}
