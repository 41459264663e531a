/*
 * Context for the country-choice popup. Each click handler closes the popup through PageController
 * and sets the player's country. It then clears local unit state, the tutorial record and the
 * command level record before requesting a new profile from the server. The two handlers differ
 * only in the country set; the text properties carry the labels for the two choices.
 */
using EZData;

public class CountryModel : Context
{
    public void OnGermanyClick()
    {
		PageController.inst.ClickCountryPop();
		Player.Instance.Country = Country.DE;
        ArmyManager.Inst.ClearLocalUnitState();
		PersistentDataHelper.ClearTutorialRecord();
        Player.ClearCmdLevelRecord();
		
        UserWWWService.inst.RPC("newUserProfile");
    }

    public void OnSovietClick()
    {
		PageController.inst.ClickCountryPop();
		Player.Instance.Country = Country.USSR;
        ArmyManager.Inst.ClearLocalUnitState();
		PersistentDataHelper.ClearTutorialRecord();
        Player.ClearCmdLevelRecord();
		
        UserWWWService.inst.RPC("newUserProfile");
    }

    public Property<string> GermanyTextProperty { get { return _privateGermanyTextProperty; } }
    private readonly Property<string> _privateGermanyTextProperty = new Property<string>();

    public string GermanyText
    {
        get { return GermanyTextProperty.GetValue(); }
        set { GermanyTextProperty.SetValue(value); }
    }

    public Property<string> SovietTextProperty { get { return _privateSovietTextProperty; } }
    private readonly Property<string> _privateSovietTextProperty = new Property<string>();

    public string SovietText
    {
        get { return SovietTextProperty.GetValue(); }
        set { SovietTextProperty.SetValue(value); }
    }
}
