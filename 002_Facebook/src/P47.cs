/// <summary>
/// A fighter aircraft with no behaviour beyond FighterAircraft.
/// </summary>
public class P47 : FighterAircraft
{

}
