/*
 * An inbox row for a friend that shows the friend's overall rank, cars owned and like count,
 * downloading the profile when it is not yet loaded. Every live item is kept in a static list so
 * that a finished download can reach whichever row now shows that friend.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftFriendsItem : InboxItem 
{
	
	public UILabel overallRank;
	public UILabel carsCount;
	public UILabel likesCount;
	
	private static List<GiftFriendsItem> all = new List<GiftFriendsItem>();

	void Awake()
	{
		base.Awake();
		all.Add(this);
	}

	void OnEnable()
	{
		base.OnEnable();
	}
	
	void OnDisable()
	{
		base.OnDisable();
	}

	void OnDestroy()
	{
		all.Remove(this);
	}

	public override void SetupOverride()
	{
		// Dashes are shown until profile data is available.
		overallRank.text = "-";
		carsCount.text = "-";
		likesCount.text = "-";

		// A download already in progress is not restarted; this row then keeps its dashes until
		// the callback finds it.
		if(!friend.downloadingProfile && friend.pInfo == null)
		{
			StartCoroutine(friend.getProfileInfo(onDownloadProfileInfoDone));
		}
		else if(friend.pInfo != null)
		{
			overallRank.text = friend.pInfo.overall_rank.ToString();
			carsCount.text = friend.pInfo.cars_owned.ToString();
			likesCount.text = friend.pInfo.like_count.ToString();
		}
	}

	internal void SetInfo(ProfileInfo info)
	{
		overallRank.text = info.overall_rank.ToString();
		carsCount.text = info.cars_owned.ToString();
		likesCount.text = info.like_count.ToString();
	}

	private void onDownloadProfileInfoDone(IMResponeFriend _friend)
	{
		// The row may have been bound to another friend while the download ran; in that case the
		// first live row now showing the downloaded friend is updated instead.
		if(friend == _friend)
		{
			SetInfo(_friend.pInfo);
		}
		else
		{
			GiftFriendsItem item =  all.Find(x => x.friend == _friend);
			
			if(item != null)
			{
				item.SetInfo(_friend.pInfo);
			}
		}
	}
}
