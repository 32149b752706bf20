/*
 * Groups the adverts returned for one platform into an AdInfo array.
 */
using UnityEngine;

public class AdInfoReply
{
    public string platform;
    public AdInfo[] Ads;
}
