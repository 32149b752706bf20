/*
 * Maps exact device identifiers, such as a CPU description or a hardware model string, to an
 * integer quality score. The constructor fills one dictionary with fixed entries, and
 * GetDeviceQuality only reads from it. All entries score 151 except one that scores 100. The
 * lookup needs an exact, case-sensitive match, and any other input scores -1.
 */
using System.Collections.Generic;

public class QualityManagerDB
{
    /// <summary>
    /// The capacity of 1000 only pre-sizes the table; it does not limit how many entries it can
    /// hold.
    /// </summary>
    private Dictionary<string, int> devicesQuality = new Dictionary<string, int>(1000);

    public QualityManagerDB()
    {
        // This is the only entry that is not 151. Its key must match the reported string character
        // for character, including the memory figure.
        devicesQuality["Intel(R) Core(TM) i7-3960X CPU @ 3.30GHz (16301 MB)"] = 100;

        devicesQuality["NVIDIA SHIELD"] = 151;
        devicesQuality["NVIDIA SHIELD Tablet"] = 151;
        devicesQuality["NVIDIA SHIELD Tablet K1"] = 151;
        devicesQuality["OnePlus ONEPLUS A3000"] = 151;
        devicesQuality["OnePlus ONEPLUS A3003"] = 151;
        devicesQuality["OnePlus ONEPLUS A3010"] = 151;
        devicesQuality["OnePlus ONEPLUS A5000"] = 151;
        devicesQuality["OnePlus ONEPLUS A5010"] = 151;
        devicesQuality["OnePlus ONEPLUS A6000"] = 151;
        devicesQuality["OnePlus ONEPLUS A6003"] = 151;
        devicesQuality["OnePlus ONEPLUS A6010"] = 151;

        devicesQuality["iMac14,2"] = 151;

        devicesQuality["iPad5,1"] = 151;
        devicesQuality["iPad5,2"] = 151;
        devicesQuality["iPad5,3"] = 151;
        devicesQuality["iPad5,4"] = 151;
        devicesQuality["iPad6,11"] = 151;
        devicesQuality["iPad6,12"] = 151;
        devicesQuality["iPad6,3"] = 151;
        devicesQuality["iPad6,4"] = 151;
        devicesQuality["iPad6,7"] = 151;
        devicesQuality["iPad6,8"] = 151;
        // Assigning through the indexer replaces an existing key instead of throwing. A key set a
        // second time, like these two, simply keeps its last value.
        devicesQuality["iPad6,11"] = 151;
        devicesQuality["iPad6,12"] = 151;
        devicesQuality["iPad7,1"] = 151;
        devicesQuality["iPad7,2"] = 151;
        devicesQuality["iPad7,3"] = 151;
        devicesQuality["iPad7,4"] = 151;

        devicesQuality["iPhone9,1"] = 151;
        devicesQuality["iPhone9,2"] = 151;
        devicesQuality["iPhone9,3"] = 151;
        devicesQuality["iPhone9,4"] = 151;
        devicesQuality["iPhone10,2"] = 151;
        devicesQuality["iPhone10,1"] = 151;
        devicesQuality["iPhone10,3"] = 151;
        devicesQuality["iPhone10,4"] = 151;
        devicesQuality["iPhone10,5"] = 151;
        devicesQuality["iPhone10,6"] = 151;
        
        devicesQuality["samsung SM-G950"] = 151;
        devicesQuality["samsung SM-G9500"] = 151;
        devicesQuality["samsung SM-G9508"] = 151;
        devicesQuality["samsung SM-G950F"] = 151;
        devicesQuality["samsung SM-G950FD"] = 151;
        devicesQuality["samsung SM-G950N"] = 151;
        devicesQuality["samsung SM-G950U"] = 151;
        devicesQuality["samsung SM-G950U1"] = 151;
        devicesQuality["samsung SM-G950W"] = 151;
        devicesQuality["samsung SM-G950X"] = 151;
        devicesQuality["samsung SM-G955"] = 151;
        devicesQuality["samsung SM-G9550"] = 151;
        devicesQuality["samsung SM-G955F"] = 151;
        devicesQuality["samsung SM-G955N"] = 151;
        devicesQuality["samsung SM-G955U"] = 151;
        devicesQuality["samsung SM-G955U1"] = 151;
        devicesQuality["samsung SM-G955W"] = 151;
        devicesQuality["samsung SM-G955X"] = 151;
        devicesQuality["samsung SM-G955XU"] = 151;
        devicesQuality["samsung SM-N9500"] = 151;
        devicesQuality["samsung SM-N950F"] = 151;
        devicesQuality["samsung SM-N950N"] = 151;
        devicesQuality["samsung SM-N950U"] = 151;
        devicesQuality["samsung SM-N950U1"] = 151;
        devicesQuality["samsung SM-N950W"] = 151;
        devicesQuality["samsung SM-N950X"] = 151;
        devicesQuality["samsung SM-N950XU"] = 151;
    }

    /// <summary>
    /// Uses the dictionary's default string comparer, so matching is exact and case-sensitive with
    /// no prefix matching. For example, "iPhone9,1" gives 151, while "iPhone9" or "iphone9,1" gives
    /// -1. A null model makes TryGetValue throw.
    /// </summary>
    public int GetDeviceQuality(string model)
    {
        int min;

        if (devicesQuality.TryGetValue(model, out min))
        {
            return min;
        }

        return -1;
    }
}
