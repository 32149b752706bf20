/// <summary>What a number plate shows: the area (emirate or country), the code and the number.</summary>
public class PlateData
{
	public string area = string.Empty;

	public string code = string.Empty;

	public string number = string.Empty;
}
