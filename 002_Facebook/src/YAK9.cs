/// <summary>
/// An aircraft unit that adds no behaviour of its own to F2_Aircraft.
/// </summary>
public class YAK9 : F2_Aircraft
{
}
