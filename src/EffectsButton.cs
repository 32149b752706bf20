/*
 * A ProgressButton subtype that adds only an empty constructor.
 */
using UnityEngine;

public class EffectsButton : ProgressButton
{
	public EffectsButton()
	{
	}
}
