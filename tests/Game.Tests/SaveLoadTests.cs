/*
 * Saves a SaveData with one input entry set, loads it back and compares the entries. A missing
 * file, or one holding plain text, must load as a SaveData whose error flag is set.
 */
using System.IO;
using Xunit;

// J70: the input map saved through BinaryFormatter.
public class SaveLoadTests : GameTest
{
    [Fact]
    public void J70_SaveLoad_RoundTripsTheInputMap()
    {
        string path = Path.Combine(DataPath, "options.dta");
        SaveData data = new SaveData();
        data.inputMap[GameOptions.InputType.Steer] = 3;

        SaveLoad.Save(path, data);
        SaveData loaded = SaveLoad.Load(path);

        Assert.False(loaded.error);
        Assert.Equal(3, loaded.inputMap[GameOptions.InputType.Steer]);
        // Throttle was never set, so -1 is the value an untouched entry holds after the round
        // trip.
        Assert.Equal(-1, loaded.inputMap[GameOptions.InputType.Throttle]);
    }

    [Fact]
    public void J70_SaveLoad_MissingOrBrokenFileGivesError()
    {
        Assert.True(SaveLoad.Load(Path.Combine(DataPath, "none.dta")).error);
        string broken = Path.Combine(DataPath, "broken.dta");
        // The file exists but does not hold a save, so loading it must fail.
        File.WriteAllText(broken, "not a save");
        Assert.True(SaveLoad.Load(broken).error);
    }
}
