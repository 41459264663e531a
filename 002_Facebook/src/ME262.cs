/// <summary>
/// An aircraft unit that adds no behaviour of its own to F5_Aircraft.
/// </summary>
public class ME262 : F5_Aircraft
{

}
