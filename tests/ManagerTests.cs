using System;
using System.Collections.Generic;
using Ha;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ManagerTests : EngineTest
{
    private readonly List<string> scenes = new List<string>();
    private bool gcEnded;

    public ManagerTests()
    {
        StartFramework();
        EventMgr.Ins.On("ChangeScene", args => this.scenes.Add(((Scene)args[0]).name));
        EventMgr.Ins.On("GCEnd", args => this.gcEnded = true);
    }

    [Fact]
    public void LoadMakesTheSceneCurrent()
    {
        SceneMgr.Ins.Load("Main");

        Assert.Equal("Main", SceneMgr.Ins.CurrScene.name);
        Assert.Equal(new[] { "Main" }, this.scenes);
    }

    [Fact]
    public void LoadGCGoesThroughTheLoadSceneAndGCWithTheOverlay()
    {
        var overlay = UIMaskControl.Ins;

        SceneMgr.Ins.LoadGC("Main");
        Assert.Equal("0.0%", overlay.textProgress.text);
        Assert.True(SceneMgr.Ins.IsLoading && overlay.gameObject.activeSelf);
        SceneMgr.Ins.LoadGC("Other");

        StepUntil(() => this.scenes.Contains("Main"));
        Assert.True(this.gcEnded);
        Assert.True(overlay.gameObject.activeSelf);
        StepUntil(() => !SceneMgr.Ins.IsLoading);
        Assert.Equal("100.0%", overlay.textProgress.text);
        Assert.False(overlay.gameObject.activeSelf);
        Assert.Equal(new[] { "Load", "Main" }, this.scenes);
    }

    [Fact]
    public void GCOnItsOwnSendsGCEndAndLoadsNoScene()
    {
        Assert.False(SceneMgr.Ins.IsLoading);

        GCMgr.Ins.GC();
        Step(3);

        Assert.True(this.gcEnded);
        Assert.Empty(this.scenes);
    }

    [Fact]
    public void PoolGivesAndTakesBackUnits()
    {
        var type = Await(() => PoolMgr.Ins.Preload("UITip", 3));
        Assert.Equal(3, type.transform.childCount);
        var cached = type.transform.GetChild(2).GetComponent<PoolUnit>();
        Assert.True(cached.IsCached && !cached.gameObject.activeSelf);

        var root = new GameObject("Root").transform;
        var tip = Await(() => PoolMgr.Ins.Get<UITip>("UITip", root));
        Assert.Same(root, tip.transform.parent);
        Assert.True(tip.gameObject.activeSelf);
        Assert.False(tip.GetComponent<PoolUnit>().IsCached);
        Assert.Equal(2, type.transform.childCount);

        PoolMgr.Ins.Return(tip.gameObject);
        Assert.Same(type.transform, tip.transform.parent);
        Assert.False(tip.gameObject.activeSelf);
        Assert.Same(tip, Await(() => PoolMgr.Ins.Get<UITip>("UITip", root)));

        var stray = new GameObject("Stray");
        PoolMgr.Ins.Return(stray);
        Assert.False(stray);
        Assert.True(this.Logged(LogType.Error, "Stray"));

        var first = PoolMgr.Ins.Get<UIConfirm>("UIConfirm");
        var second = PoolMgr.Ins.Get<UIConfirm>("UIConfirm");
        Assert.NotSame(Await(() => first), Await(() => second));
        Assert.Equal(2, PoolMgr.Ins.transform.childCount);
    }

    [Fact]
    public void EventsPassArgumentsUntilTurnedOff()
    {
        object[] got = null;
        Action<object[]> handler = args => got = args;

        EventMgr.Ins.On("Hit", handler);
        EventMgr.Ins.Send("Hit", 1, "x");
        Assert.Equal(new object[] { 1, "x" }, got);

        got = null;
        EventMgr.Ins.Off("Hit", handler);
        EventMgr.Ins.Send("Hit", 2);
        Assert.Null(got);
    }

    [Fact]
    public void SingletonsUseTheSceneInstanceAndKeepTheFirst()
    {
        var existing = new GameObject("Web").AddComponent<WebMgr>();
        Assert.Same(existing, Singleton<WebMgr>.Ins);

        var first = UIMaskControl.Ins;
        var second = new GameObject("Second").AddComponent<UIMaskControl>();
        Assert.Same(first, UIMaskControl.Ins);
        Assert.True(this.Logged(LogType.Error, "UIMaskControl"));
        UnityEngine.Object.Destroy(second.gameObject);
        Assert.Same(first, UIMaskControl.Ins);
    }
}
