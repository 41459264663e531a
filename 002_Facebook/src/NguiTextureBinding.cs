/*
 * Shows a texture named by a bound string value. Bind finds the string property at Path in the
 * data context and subscribes OnChange to it, and Unbind removes that subscription. Each change
 * unloads the current texture and loads resourcePath plus the value from Resources. The texture is
 * then either made pixel perfect or scaled to fit inside makePixelInRange while keeping its aspect
 * ratio. Awake must run first, because it adds the string entry that Bind and OnChange read and
 * finds the UITexture.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using Object = UnityEngine.Object;

using EZData;

[AddComponentMenu("NGUI/NData/Texture Binding")]
[Serializable]
public class NguiTextureBinding : NguiBinding {
    public string resourcePath;

    private UITexture _UiTexture;

    public string format = "{0}";

    public bool makePixelPerfect = true;

    /// <summary>
    /// Maps each supported value type to its bound property, or null while unbound. OnChange reads
    /// the string entry by key.
    /// </summary>
    private readonly Dictionary<Type, Property> _properties = new Dictionary<Type, Property>();

    /// <summary>
    /// Target box, used only when makePixelPerfect is false. Both components must be positive, or
    /// the size is left unchanged.
    /// </summary>
    public Vector2 makePixelInRange = Vector2.zero;

    public NguiTextureBinding() {}

    public override void Awake() {
        base.Awake();

        // Defined supported types.
        _properties.Add(typeof(string), null);

        _UiTexture = gameObject.GetComponent<UITexture>();
    }

    protected override void Unbind() {
        base.Unbind();

        foreach(var pair in _properties) {
            if (pair.Value != null)
            {
                pair.Value.OnChange -= OnChange;
                _properties[pair.Key] = null;
                // Leaving right after the entry is changed means the loop never continues over a
                // modified dictionary.
                break;
            }
        }
    }

    protected override void Bind() {
        base.Bind();

        NguiDataContext context = GetContext(Path);

        if (context == null) {
            Debug.LogWarning("NguiTextureBinding.UpdateBinding - context is null");
            return;
        }

        // Find the specified property.
        _properties[typeof(string)] = context.FindProperty<string>(Path, this);

        // Hook onChange for each type.
        foreach(var pair in _properties)
        {
            if(pair.Value != null) {
                pair.Value.OnChange += OnChange;
            }
        }
    }

    protected override void OnChange() {
        base.OnChange();

        // With no bound property, the empty value still reaches LoadTexture, which then loads
        // resourcePath alone.
        String value = string.Empty;

        if(_properties[typeof(string)] != null) {
            value = ((Property<string>)_properties[typeof(string)]).GetValue();
        }

        if (_UiTexture != null)
        {
            _UiTexture.mainTexture = LoadTexture(value);
            if (makePixelPerfect)
            {
                _UiTexture.MakePixelPerfect();
            }
            else if (_UiTexture.mainTexture != null && makePixelInRange.x > 0 && makePixelInRange.y > 0)
            {
                float realW = _UiTexture.mainTexture.width;
                float realH = _UiTexture.mainTexture.height;

                if (realW > 0 && realH > 0)
                {

                    // A texture relatively wider than the box is fitted to its width, otherwise to
                    // its height, and may be scaled up. For example, 200x100 in a 100x100 box
                    // gives 2 > 1, so rate is 0.5 and the result is 100x50.
                    if (realW / realH > makePixelInRange.x / makePixelInRange.y)
                    {
                        float rate = makePixelInRange.x / realW;
                        realW *= rate;
                        realH *= rate;
                    }
                    else
                    {
                        float rate = makePixelInRange.y / realH;
                        realW *= rate;
                        realH *= rate;
                    }

                    // The casts truncate, so a fitted 66.7 becomes 66.
                    _UiTexture.width = (int)realW;
                    _UiTexture.height = (int)realH;
                }

            }
            
        }

    }


    protected virtual Texture2D LoadTexture(string value) {
        // The current texture is detached and its data unloaded before the next one loads, so each
        // change frees the previous image.
        if (_UiTexture.mainTexture != null) {
            Texture tex = _UiTexture.mainTexture;
            _UiTexture.mainTexture = null;

            // Unloads the texture's data from memory
            Resources.UnloadAsset(tex);
        }

        // The value is appended directly, so resourcePath needs any trailing separator itself. The
        // result is null when nothing is found.
        Texture2D texture = Resources.Load(resourcePath + value, typeof(Texture2D)) as Texture2D;

        return texture;
    }
}
