/// <summary>
/// An aircraft unit that adds no behaviour of its own to F5_Aircraft.
/// </summary>
public class LA5 : F5_Aircraft
{

}
