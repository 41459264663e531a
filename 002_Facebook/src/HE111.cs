/// <summary>
/// An aircraft unit that adds no behaviour of its own to F4_Aircraft.
/// </summary>
public class HE111 : F4_Aircraft
{

}
