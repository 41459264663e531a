/*
 * A binding that shows an int property in a UILabel and counts the displayed number toward each
 * new value instead of jumping. OnChange sets targetValue and applies the very first value
 * directly. Update moves the display one CalcStep every 0.05 s, and ApplyNewValue writes the label
 * and curValue together. Bind and Unbind attach and detach OnChange for the properties of Path.
 */
using UnityEngine;
using System.Collections.Generic;
using EZData;
using System;

public class TreasureTxtBinding : NguiBinding {

    private readonly Dictionary<Type, EZData.Property> _properties = new Dictionary<Type, EZData.Property>();

    private UILabel _UiLabelReceiver;

    /// <summary>
    /// targetValue is the latest bound value and curValue is what the label currently shows; Update
    /// closes the gap between them.
    /// </summary>
    private int targetValue;
    private int curValue;
    /// <summary>
    /// Makes the first int value appear immediately, with no counting animation.
    /// </summary>
    private bool isSetted = false;

    private float lastFrameTime;
    private static float TXT_FRAME_INTERVAL = 0.05f;

    private float lastSetNewValueTime;

    public override void Awake() {
        base.Awake();
        _UiLabelReceiver = gameObject.GetComponent<UILabel>();
    }

    protected override void Unbind() {
        base.Unbind();
        foreach (KeyValuePair<Type, EZData.Property> p in _properties) {
            p.Value.OnChange -= OnChange;
        }
        _properties.Clear();
    }

    protected override void Bind() {
        base.Bind();
        FillTextProperties(_properties, Path);
        foreach (KeyValuePair<Type, EZData.Property> p in _properties) {
            p.Value.OnChange += OnChange;
        } 
    }

    void Update() {
        // The interval limits counting to about 20 steps a second, independent of the frame rate.
        if (Time.time - lastFrameTime > TXT_FRAME_INTERVAL) {
            lastFrameTime = Time.time;
            if (targetValue != curValue) {
                ApplyNewValue(curValue + CalcStep(curValue, targetValue));
            }
        }
    }

    protected virtual object GetRawValue() {
        return GetTextValue(_properties);
    } 

    protected override void OnChange() {//set targetValue
        base.OnChange();

        object rawValue = GetRawValue();
        // A non-int value only logs an error and leaves the target unchanged.
        if (rawValue.GetType() == typeof(int)) {
            if (!isSetted) {
                isSetted = true;
                ApplyNewValue((int)rawValue);
            }
            targetValue = (int)rawValue;
            lastSetNewValueTime = Time.time;
            
        } else {
            MyDebug.Debug.LogError("TreasureTxtBinding need bind int type!");
        }
    }

    /// <summary>
    /// Within 1 s of the last new value the step is ±1. After that it sums 1, 10, 100 and so on
    /// while the total still fits the gap. A gap of 250 gives 1 → 11 → 111 and stops because 1111
    /// &gt; 250, so the step is 111; the later gaps of 139, 28 and 17 step by 111, 11 and 11. The
    /// sign follows the direction.
    /// </summary>
    private int CalcStep(int _from, int _to) {
        int step = 0;

        if (Time.time - lastSetNewValueTime < 1f) {
            step = _to > _from ? 1 : -1;
        } else {
            int delta = _to - _from;
            int absDelta = Mathf.Abs(delta);

            int curstep = 1;
            while (absDelta >= step + curstep) {
                step += curstep;
                curstep *= 10;
            }
            if (_to < _from) {
                step = -step;
            } }
        return step;
      }

    /// <summary>
    /// Without a UILabel, curValue never changes, so Update keeps computing steps at every
    /// interval.
    /// </summary>
    protected virtual void ApplyNewValue(int newValue) {
        if (_UiLabelReceiver != null) {
            _UiLabelReceiver.text = newValue.ToString();
            curValue = newValue;
        }
    }

}
