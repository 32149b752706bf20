/*
 * Same stream format as BulbBurstV01, which it extends without adding fields.
 */
using UnityEngine;
public class BulbBurstV2 : BulbBurstV01
{
    public BulbBurstV2() { }
}
