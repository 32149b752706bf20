/*
 * Declares an empty billing demo that adds nothing to its NPDisabledFeatureDemo base.
 */
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;
using VoxelBusters.StoreKit;
using VoxelBusters.NativePlugins.Internal;
using UnityEngine;

namespace VoxelBusters.NativePlugins.Demo
{
	public class BillingDemo : NPDisabledFeatureDemo
	{	
	}
}
