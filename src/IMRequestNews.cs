/*
 * Serializable holder for the from and to strings of a news request.
 */
using System;

[Serializable]
public class IMRequestNews
{
	public string from;
	public string to;
}
