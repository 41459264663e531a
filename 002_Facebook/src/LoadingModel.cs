/*
 * Bindable state for the loading screen: progress, status text, a tip, the version label and an
 * icon name, each an EZData property a view can bind to. Level1 fills the first four before
 * requesting user data, then updates the progress while Level2 loads.
 */
using EZData;

public class LoadingModel : Context
{
    public Property<float> LoadingProgressProperty { get { return _privateLoadingProgressProperty; } }
    private readonly Property<float> _privateLoadingProgressProperty = new Property<float>();

    /// <summary>
    /// Level1 keeps this between 0.1 and 1: it starts at 0.1 and then follows the async load's
    /// progress.
    /// </summary>
    public float LoadingProgress
    {
        get { return LoadingProgressProperty.GetValue(); }
        set { LoadingProgressProperty.SetValue(value); }
    }

    public Property<string> LoadingTextProperty { get { return _privateLoadingTextProperty; } }
    private readonly Property<string> _privateLoadingTextProperty = new Property<string>();

    public string LoadingText
    {
        get { return LoadingTextProperty.GetValue(); }
        set { LoadingTextProperty.SetValue(value); }
    }

    public Property<string> LoadingTipProperty { get { return _privateLoadingTipProperty; } }
    private readonly Property<string> _privateLoadingTipProperty = new Property<string>();

    public string LoadingTip
    {
        get { return LoadingTipProperty.GetValue(); }
        set { LoadingTipProperty.SetValue(value); }
    }


    public Property<string> VersionTextProperty { get { return _privateVersionTextProperty; } }
    private readonly Property<string> _privateVersionTextProperty = new Property<string>();

    /// <summary>
    /// Filled from the game config's current build version string.
    /// </summary>
    public string VersionText
    {
        get { return VersionTextProperty.GetValue(); }
        set { VersionTextProperty.SetValue(value); }
    }

    public Property<string> LoadingIconNameProperty { get { return _privateLoadingIconNameProperty; } }
    private readonly Property<string> _privateLoadingIconNameProperty = new Property<string>();

    public string LoadingIconName
    {
        get { return LoadingIconNameProperty.GetValue(); }
        set { LoadingIconNameProperty.SetValue(value); }
    }
}
