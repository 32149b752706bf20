/*
 * Declares state for an address book demo built on NPDisabledFeatureDemo: layout sizes, a cap on
 * rendered contacts, contact records with their pictures, and a scroll view.
 */
using UnityEngine;
using VoxelBusters.Utility;
using VoxelBusters.NativePlugins;
using VoxelBusters.StoreKit.Internal;

namespace VoxelBusters.NativePlugins.Demo
{
	public class AddressBookDemo : NPDisabledFeatureDemo
	{
		#region Fields
		
		private float							m_eachColumnWidth		= 0f;
		
		private float							m_eachRowHeight			= 150;

		private int								m_maxContactsToRender	= 50;
		
		private AddressBookContact[]			m_contactsInfo;

		private Texture[]						m_contactPictures;
		
		private GUIScrollView					m_contactsScrollView;
		
		#endregion
	}
}
