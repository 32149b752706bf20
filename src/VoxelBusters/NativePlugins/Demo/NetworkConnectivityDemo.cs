/*
 * Declares a network connectivity demo that adds no members to its NPDisabledFeatureDemo base.
 */
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Internal;

namespace VoxelBusters.NativePlugins.Demo
{
	public class NetworkConnectivityDemo : NPDisabledFeatureDemo
	{	
	}
}
