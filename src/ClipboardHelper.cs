/*
 * Reads and writes the system clipboard by reflection on the non-public static
 * GUIUtility.systemCopyBuffer property, caching the PropertyInfo after the first successful
 * lookup.
 */
using System;
using System.Reflection;
using UnityEngine;

public class ClipboardHelper
{
    private static PropertyInfo m_systemCopyBufferProperty;


	 /// <summary>
	 /// Throws instead of returning null when the lookup fails; a failed lookup is not cached, so
	 /// each later call tries again.
	 /// </summary>
	 private static PropertyInfo GetSystemCopyBufferProperty()
	{
		if (m_systemCopyBufferProperty == null)
		{
			Type T = typeof(GUIUtility);
			m_systemCopyBufferProperty = T.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
			if (m_systemCopyBufferProperty == null)
			{
				throw new Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
			}
		}

		return m_systemCopyBufferProperty;
	}

	
	 public static string clipBoard
	{
		get
		{
			PropertyInfo P = GetSystemCopyBufferProperty();
			if (P != null)
			return (string)P.GetValue(null, null);
			
			return null;
		}
		set
		{
			PropertyInfo P = GetSystemCopyBufferProperty();
			P.SetValue(null, value, null);
		}
	}
}
