/*
 * Holds one unit type's saved experience and capacity and converts them to and from the text
 * "exp,capacity". A negative capacity means the unit is closed. InternalClose and InternalOpen
 * switch between the two states, and Possess reports which one holds.
 */
using System;
using System.Text;
using UnityEngine;
[Serializable]
public class ArmySaveData
{
    [SerializeField]
    private int capacity;
    [SerializeField]
    private int exp;
    private string unitShortCode;

    /// <summary>
    /// "150,3" parses to exp 150 and capacity 3. With no usable second field, as in "150", capacity
    /// falls back to -1 (closed). A missing or non-numeric first field throws from int.Parse.
    /// </summary>
    public ArmySaveData(string _unitShortCode, string _stateData)
    {
        string[] strArray = _stateData.Split(new char[] { ',' });
        try
        {
            this.capacity = int.Parse(strArray[1]);
        }
        catch
        {
            MyDebug.Debug.Log("Index Out of ");
            this.capacity = -1;
        }
        this.exp = int.Parse(strArray[0]);
        this.unitShortCode = _unitShortCode;
    }

    public ArmySaveData(string _unitShortCode, int __exp, int __capacity)
    {
        this.capacity = __capacity;
        this.exp = __exp;
        this.unitShortCode = _unitShortCode;
    }

    public string FormatToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(this.Exp).Append(",").Append(this.Capacity);
        return builder.ToString();
    }

    public void InternalClose()
    {
        this.capacity = -1;
    }

    public void InternalOpen()
    {
        // Reopening keeps any non-negative capacity and only sets 1 when the unit is closed.
        if (this.capacity < 0)
        {
            this.capacity = 1;
        }
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(this.Exp).Append(",").Append(this.Capacity);
        return builder.ToString();
    }

    public int Capacity
    {
        get
        {
            return this.capacity;
        }
    }

    public int Exp
    {
        get
        {
            return this.exp;
        }
    }

    public ArmyPossess Possess
    {
        get
        {
            if (this.capacity < 0)
            {
                return ArmyPossess.Close;
            }
            return ArmyPossess.Open;
        }
    }

    public string UnitShortCode
    {
        get
        {
            return this.unitShortCode;
        }
    }
}
