/// <summary>
/// An aircraft unit that adds no behaviour of its own to F4_Aircraft.
/// </summary>
public class IL2 : F4_Aircraft
{

}
