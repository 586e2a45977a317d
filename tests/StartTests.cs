using Ha;
using Xunit;

public class StartTests : EngineTest
{
    [Fact]
    public void FrameworkBringsUpUIRootManagersAndSaveData()
    {
        StartFramework();

        Assert.True(UIMgr.Ins && UIMask.Ins && UIMaskControl.Ins);
        Assert.Same(Framework.Ins.transform, UIMgr.Ins.transform.parent);
        Assert.False(UIMask.Ins.gameObject.activeSelf);
        Assert.False(UIMaskControl.Ins.gameObject.activeSelf);
        var sington = Singleton<EventMgr>.Ins.transform.parent;
        Assert.Equal("Sington", sington.name);
        Assert.Same(Framework.Ins.transform, sington.parent);
        Assert.NotNull(StorageMgr.Ins.Data);
    }
}
