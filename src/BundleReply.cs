/*
 * JSON shape of the bundle list reply: bundles listing car ids, or an error.
 */
using UnityEngine;

public class BundleReply
{
    public BundleItem[] bundles;
    public string error;
}

public class BundleItem
{
    public string id;
    public string[] items;
    public bool available;
}
