/*
 * An EZData/NGUI binding that replays the GameObject's legacy Animation each time the bound value
 * changes. Bind subscribes OnChange to every property found for Path, and Unbind detaches them and
 * clears the map. The first change notification is swallowed.
 */
using EZData;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TreasureIconAnimBinding : NguiBinding {

    private readonly Dictionary<Type, EZData.Property> _properties = new Dictionary<Type, EZData.Property>();
    private bool firstChange = true;

    public override void Awake() {
        base.Awake();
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

    protected override void OnChange() {
        base.OnChange();

        // firstChange is never reset, so after an Unbind and Bind cycle every change plays the
        // animation.
        if (firstChange) {
            firstChange = false;
            return;
        }

        // Stopping first restarts the clip from the beginning even if it is still playing.
        animation.Stop();
        animation.Play();
    }
}
