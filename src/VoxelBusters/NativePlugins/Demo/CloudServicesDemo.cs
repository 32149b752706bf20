/*
 * Declares a cloud services demo that adds no members to NPDisabledFeatureDemo.
 */
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Internal;
using UnityEngine;

namespace VoxelBusters.NativePlugins.Demo
{
    public class CloudServicesDemo : NPDisabledFeatureDemo
    {
    }
}
