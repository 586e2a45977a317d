using System.Collections.Generic;
using System.Reflection;
using Ha;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UITests : EngineTest
{
    public UITests() => StartFramework();

    private static T Find<T>(Component ui, string path) => ui.transform.Find(path).GetComponent<T>();

    private static void AssertMaskUnder(UIBase ui)
    {
        Assert.True(UIMask.Ins.gameObject.activeSelf);
        Assert.Same(ui.transform.parent, UIMask.Ins.transform.parent);
        Assert.Equal(ui.transform.GetSiblingIndex() - 1, UIMask.Ins.transform.GetSiblingIndex());
    }

    [Fact]
    public void PopUpOpensOnItsLayerOverTheMaskAndClosesByItsButton()
    {
        var ui = Await(async () => await UIMgr.Ins.Open<UIConfirm>());

        Assert.Same(UIMgr.Ins.LayerPops, ui.transform.parent);
        Assert.True(ui.IsOpen);
        AssertMaskUnder(ui);
        Assert.Same(ui, UIMgr.Ins.GetUI<UIConfirm>());

        Click(ui.UISetting.buttonClose);
        Assert.False(ui.IsOpen);
        Assert.False(UIMask.Ins.gameObject.activeSelf);
        Step(6);
        Assert.False(ui.gameObject.activeSelf);

        Assert.Same(ui, Await(async () => await UIMgr.Ins.Open<UIConfirm>()));
        Assert.True(ui.gameObject.activeSelf);
        UIMgr.Ins.Close(UIType.UIInput);
    }

    [Fact]
    public void MaskMovesToTheNextWindowAndClosesOnlyWhenAllowed()
    {
        var tip = Await(async () => await UIMgr.UITip("tip"));
        var confirm = Await(async () => await UIMgr.UIConfirm("sure?", null));
        AssertMaskUnder(confirm);

        Click(UIMask.Ins);
        Assert.True(confirm.IsOpen);

        confirm.Close();
        AssertMaskUnder(tip);
        Click(UIMask.Ins);
        Assert.False(tip.IsOpen);

        Await(async () => await UIMgr.UIConfirm("sure?", null));
        Await(async () => await UIMgr.UITip("tip"));
        Await(async () => await UIMgr.UIConfirm("sure?", null));
        AssertMaskUnder(confirm);
    }

    [Fact]
    public void DialogsShowTheirContentAndReportTheirButtons()
    {
        var tip = Await(async () => await UIMgr.UITip("saved"));
        Assert.Equal("saved", Find<Text>(tip, "Text").text);
        Assert.Equal(Color.white, Find<Text>(tip, "Text").color);
        Await(async () => await UIMgr.UITip("failed", true));
        Assert.Equal(Color.red, Find<Text>(tip, "Text").color);

        bool confirmed = false;
        var confirm = Await(async () => await UIMgr.UIConfirm("sure?", () => confirmed = true));
        Assert.Equal("sure?", Find<Text>(confirm, "Text").text);
        Click(Find<Button>(confirm, "ButtonOk"));
        Assert.True(confirmed);
        Assert.False(confirm.IsOpen);

        (bool ok, string text) result = default;
        var input = Await(async () => await UIMgr.UIInput("Name", "Your name", "", (ok, text) => result = (ok, text)));
        Assert.Equal("Your name", Find<Text>(input, "TextDesc").text);
        Find<InputField>(input, "Input").text = "Ha";
        Click(Find<Button>(input, "ButtonOk"));
        Assert.Equal((true, "Ha"), result);
        Assert.False(input.IsOpen);

        Await(async () => await UIMgr.UIInput("Name", "Your name", "", (ok, text) => result = (ok, text)));
        Click(Find<Button>(input, "ButtonCancel"));
        Assert.Equal((false, ""), result);
    }

    [Fact]
    public void MainScreensStackAndPassFocus()
    {
        var layer = typeof(UIBase).GetField("layer", BindingFlags.Instance | BindingFlags.NonPublic);
        layer.SetValue(Resources.Load<GameObject>("UIConfirm").GetComponent<UIBase>(), UILayer.Main);
        layer.SetValue(Resources.Load<GameObject>("UIInput").GetComponent<UIBase>(), UILayer.Main);

        var first = Await(async () => await UIMgr.Ins.Open<UIConfirm>());
        Assert.Same(UIMgr.Ins.LayerMain, first.transform.parent);
        Assert.Equal(UIType.UIConfirm, UIMgr.Ins.CurrUI);
        var second = Await(async () => await UIMgr.Ins.Open<UIInput>());
        Assert.Equal(UIType.UIInput, UIMgr.Ins.CurrUI);
        Assert.False(first.IsOpen);

        second.Close();
        Assert.Equal(UIType.UIConfirm, UIMgr.Ins.CurrUI);
        Assert.True(first.IsOpen);

        Await(async () => await UIMgr.Ins.Open<UIInput>());
        var tip = Await(async () => await UIMgr.UITip("tip"));
        UIMgr.Ins.CloseAll();
        Assert.Equal(UIType.None, UIMgr.Ins.CurrUI);
        Assert.False(first.IsOpen || second.IsOpen || tip.IsOpen);
    }

    [Fact]
    public void ConvertsBetweenWorldAndUIPoints()
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        camera.transform.localPosition = new Vector3(3, 1, -10);
        var world = new Vector3(4, -2, 0);

        var back = UIMgr.Ins.ConvertPos2To3(UIMgr.Ins.ConvertPos3To2(world));

        Assert.Equal(world.x, back.x, 3);
        Assert.Equal(world.y, back.y, 3);
        Assert.False(UIMgr.Ins.IsPointerOverUIObject());
        Assert.False(UIMgr.Ins.IsPointerOverUIObject(Vector2.zero, new List<RaycastResult>()));
    }
}
