/// <summary>
/// An aircraft unit that adds no behaviour of its own to F1_Aircraft.
/// </summary>
public class YAK : F1_Aircraft
{
}
