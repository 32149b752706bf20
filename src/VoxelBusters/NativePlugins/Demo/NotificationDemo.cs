/*
 * Keeps notification demo state over NPDisabledFeatureDemo: a serialized notification type marked
 * EnumMaskField, and a list of scheduled notification IDs.
 */
using System.Collections;
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.Internal;
using UnityEngine;

namespace VoxelBusters.NativePlugins.Demo
{
	public class NotificationDemo : NPDisabledFeatureDemo
	{
		#region Fields
		
		[SerializeField]
		[EnumMaskField (typeof(NotificationType))]
		private NotificationType						  m_notificationType;
		
		/// <summary>
		/// Untyped ArrayList, so each stored ID is held as an object.
		/// </summary>
		private System.Collections.ArrayList			  m_scheduledNotificationIDList = new System.Collections.ArrayList();
		
		#endregion
    }
}
