/// <summary>
/// Reply of a Google profile lookup: { "image": { "url": "...?sz=50" } }.
/// </summary>
public class GoogleImage
{
	public class ImageUrl
	{
		public string url;
	}

	public ImageUrl image;
}
