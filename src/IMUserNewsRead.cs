/*
 * Serializable record that holds one newsID string.
 */
using System;

[Serializable]
public class IMUserNewsRead 
{
	public string newsID;

}
