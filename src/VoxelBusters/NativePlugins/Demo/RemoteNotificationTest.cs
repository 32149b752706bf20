/*
 * Declares a remote notification test over NPDisabledFeatureDemo whose one serialized field,
 * marked EnumMaskField, stores the notification type.
 */
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Internal;
using UnityEngine;

namespace VoxelBusters.NativePlugins.Demo
{
	public class RemoteNotificationTest : NPDisabledFeatureDemo
	{
		#region Fields
		
		[SerializeField]
		[EnumMaskField (typeof(NotificationType))]
		private NotificationType						  m_notificationType;
		
		#endregion
	}
}
