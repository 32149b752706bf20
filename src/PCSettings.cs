/*
 * Declares state only: static flags for full screen and four effects, prefabs, tables and grid
 * selectors for resolution and display lists, checkboxes, a graphics slider, and private quality
 * and selected-index fields. No code here reads or writes any of them.
 */
using System;
using UnityEngine;
using Engine.Utility;
#pragma warning disable 618

public class PCSettings : MonoBehaviour
{
	public static bool isFullScreen;
	public static bool isMotionBlur;
	public static bool isBloomBokeh;
	public static bool isWeather;
	public static bool isReflections;
	public GameObject resolutionPrefab;
	public GameObject displayPrefab;
	public UITable resolutionTable;
	public UITable displayTable;
	public UIGridSelected resolutionDragCamera;
	public UIGridSelected displayDragCamera;
	
	public UICheckboxDynamic fullScreen;
	public UICheckboxDynamic motionBlur;
	public UICheckboxDynamic bloomBokeh;
	public UICheckboxDynamic weather;
	public UICheckboxDynamic reflections;
	public UISlider graphicsSlider;
	
	private Single graphicsQuality;
	private Int32 currentResolutionIndex;
	private Int32 currentDisplayIndex;
}
