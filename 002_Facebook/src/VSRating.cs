/// <summary>
/// Holds one rating band: an id, a minimum and maximum value, silver and iron amounts and a medal
/// string, all set by the constructor.
/// </summary>
public class VSRating
{
	public string id;

	public int minVal;

	public int maxVal;

	public int silver;

	public int iron;

	public string medal;

	public VSRating(string id, int min, int max, int silver, int iron, string medal)
	{
		this.id = id;
		this.minVal = min;
		this.maxVal = max;
		this.silver = silver;
		this.iron = iron;
		this.medal = medal;
	}
}
