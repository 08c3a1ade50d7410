/*
 * Checks that the master data tables load on a first start of the Help scene, and that a save
 * written then is read back by a fresh start on the same data folder.
 */
using Ralnebex.Json;
using Ralnebex.SaveData;

namespace Game.Tests.Rules;

[Collection("engine")]
public class SaveDataTests
{
    [Fact]
    public void MasterDataLoadsAndAFirstRunSaveIsReadBackAtTheNextStart()
    {
        var data = InProcess.NewDataPath();
        InProcess.Start("Help", data);
        var json = JsonManager.Instance;
        Assert.NotEmpty(json.Characters);
        Assert.NotEmpty(json.Endings);
        Assert.NotEmpty(json.Foods);
        Assert.NotEmpty(json.Guchies);
        Assert.NotEmpty(json.ExitEvents);
        Assert.NotEmpty(json.Ids);
        Assert.NotEmpty(json.Notifications);
        Assert.NotEmpty(json.System);

        var save = SaveManager.Instance;
        Assert.False(save.IsSaveInited);
        save.Money = 1234;
        save.SystemMenu.isSeDisabled = true;
        save.Save(false);

        // Starting again on the same folder resets the engine. The new SaveManager can only hold
        // these values if it reads them back from disk.
        InProcess.Start("Help", data);
        Assert.NotSame(save, SaveManager.Instance);
        Assert.Equal(1234, SaveManager.Instance.Money);
        Assert.True(SaveManager.Instance.SystemMenu.isSeDisabled);
        Assert.Equal(save.ReleasedFoodIds, SaveManager.Instance.ReleasedFoodIds);
    }
}
