/*
 * Serializable reply carrying a list of IMNews items and a lastTime string.
 */
using System.Collections.Generic;

[System.Serializable]
public class IMResponeNews
{
	public List<IMNews> news;

	public string lastTime;
}
