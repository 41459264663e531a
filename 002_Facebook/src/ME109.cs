/// <summary>
/// An aircraft unit that adds no behaviour of its own to F1_Aircraft.
/// </summary>
public class ME109 : F1_Aircraft
{

}
