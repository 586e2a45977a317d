using System.IO;
using System.Linq;
using Ha;
using UnityEngine;
using Xunit;

public class DataTests : EngineTest
{
    [Fact]
    public void TablesLoadTheSkillsFile()
    {
        TableMgr.LoadTables();
        var skill = TableMgr.skill;

        Assert.Equal(3, skill.List.Count);
        var data = skill.GetDataById("1001");
        Assert.Equal(("1001", 1, "火球术"), (data.id, data.iconId, data.cnname));
        Assert.Contains("ID=1002 Value=[id=1002,name=冰冻术,desc=冰冻前方敌人]", skill.ToString());
        Assert.Equal(new[] { "1", "2", "3" }, skill.GetAllIcon().Select(s => s.name));
    }

    [Fact]
    public void TableLookupsWarnOrFailAndAddDataOnce()
    {
        TableMgr.LoadTables();
        var skill = TableMgr.skill;

        Assert.Null(skill.GetDataById("9999"));
        Assert.True(this.Logged(LogType.Warning, "9999"));
        Assert.Null(skill.GetDataById(null));
        Assert.True(this.Logged(LogType.Error, "SkillData"));

        var added = new SkillData();
        added.SetId("2001");
        skill.AddData(added);
        var again = new SkillData();
        again.SetId("2001");
        skill.AddData(again);
        Assert.Same(added, skill.Dict["2001"]);
        Assert.Equal(4, skill.List.Count);
        Assert.Contains(added, skill.List);
    }

    [Fact]
    public void SaveDataGoesUnderThePersistentPathAndIsSavedOnQuit()
    {
        string path = Path.Combine(Application.persistentDataPath, "DataFile", "game.json");

        StorageMgr.Ins.Init();
        Assert.NotNull(StorageMgr.Ins.Data);
        StorageMgr.Ins.Save();
        Assert.True(File.Exists(path));

        File.Delete(path);
        Application.Quit();
        Assert.True(File.Exists(path));
    }

    [Fact]
    public void BrokenSaveFileIsReplacedByFreshData()
    {
        string path = StorageMgr.Ins.DataPath;
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, "{broken");

        StorageMgr.Ins.Init();

        Assert.True(this.Logged(LogType.Error, "Load storage file err"));
        Assert.NotNull(StorageMgr.Ins.Data);
        Assert.Equal("{}", File.ReadAllText(path));
    }
}
