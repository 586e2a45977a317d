using System.Collections.Generic;
using Ha;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WidgetTests : EngineTest
{
    private readonly List<bool> animEnds = new List<bool>();

    private AnimSetting NewAnim(AnimFadeType fade, AnimScalType scale = AnimScalType.None, AnimMoveType move = AnimMoveType.None)
    {
        var anim = new GameObject("Window").AddComponent<AnimSetting>();
        anim.fadeType = fade;
        anim.scalType = scale;
        anim.moveType = move;
        anim.AnimEndEvent += this.animEnds.Add;
        return anim;
    }

    [Fact]
    public void OpenFadesInOverAnimTime()
    {
        var anim = NewAnim(AnimFadeType.FadeHigh);
        anim.OpenAnim();
        var group = anim.GetComponent<CanvasGroup>();
        Assert.Equal(0, group.alpha);
        Step(3);
        Assert.InRange(group.alpha, 0.1f, 0.99f);
        Assert.Empty(this.animEnds);
        Step(5);
        Assert.Equal(1, group.alpha);
        Assert.Equal(new[] { true }, this.animEnds);
    }

    [Fact]
    public void CloseScalesToZeroAndHides()
    {
        var anim = NewAnim(AnimFadeType.None, AnimScalType.ToBig);

        anim.CloseAnim();
        Step(8);

        Assert.Equal(0, anim.transform.localScale.x);
        Assert.False(anim.gameObject.activeSelf);
        Assert.Equal(new[] { false }, this.animEnds);

        anim.CloseAnim();
        Step(3);
        anim.OpenAnim();
        Step();
        Assert.Equal(0, anim.transform.localScale.x);
    }

    [Fact]
    public void MoveFromLeftStartsOffScreenAndEndsAtItsPlace()
    {
        var anim = NewAnim(AnimFadeType.None, move: AnimMoveType.FromLeft);

        anim.OpenAnim();
        Assert.Equal(-Screen.width * anim.moveDeep, anim.transform.localPosition.x);
        Step(8);
        Assert.Equal(anim.InitLocalPos.x, anim.transform.localPosition.x);
    }

    [Fact]
    public void NoAnimationShowsAndHidesAtOnce()
    {
        var anim = NewAnim(AnimFadeType.None);

        anim.CloseAnim();
        Assert.False(anim.gameObject.activeSelf);
        anim.OpenAnim();
        Assert.True(anim.gameObject.activeSelf);
    }

    [Fact]
    public void LoadingOverlayShowsProgressAndFades()
    {
        StartFramework();
        var overlay = UIMaskControl.Ins;

        overlay.SetProgress(0.456f);
        Assert.Equal("45.6%", overlay.textProgress.text);
        Assert.Equal(0.456f, overlay.sliderProgress.value);
        Assert.True(overlay.gameObject.activeSelf && overlay.rootProgress.activeSelf);

        overlay.CanControl(true);
        Assert.False(overlay.gameObject.activeSelf || overlay.rootProgress.activeSelf);

        overlay.Open(true);
        Assert.Equal(0, overlay.canvas.alpha);
        Step(3);
        Assert.Equal(1, overlay.canvas.alpha);

        overlay.Open(false);
        Step(5);
        Assert.InRange(overlay.canvas.alpha, 0.01f, 0.99f);
        Step(7);
        Assert.Equal(0, overlay.canvas.alpha);
        Assert.False(overlay.gameObject.activeSelf);
    }

    public class TestItem<T> : TItemBase<T> where T : TDataBase
    {
        public int refreshed;
        public Player player;

        protected override void RefreshUI()
        {
            this.refreshed++;
            this.player = (this.data as TDataUser)?.player;
        }
    }

    public class TestList<T> : TListBase<T, TestItem<T>> where T : TDataBase { }

    /// <summary>A list as a game lays it out: a scroll view, a grid and one item template.</summary>
    private static TestList<T> NewList<T>() where T : TDataBase
    {
        var root = new GameObject("List");
        root.AddComponent<ScrollRect>();
        var grid = new GameObject("Grid");
        grid.AddComponent<GridLayoutGroup>();
        grid.transform.SetParent(root.transform);
        var template = new GameObject("Item");
        template.AddComponent<TestItem<T>>();
        template.transform.SetParent(grid.transform);
        return root.AddComponent<TestList<T>>();
    }

    private static TDataUser User(string id) => new TDataUser { player = new Player { user = new User { userId = id } } };

    [Fact]
    public void ListShowsOneItemPerDatumAndFollowsUserChanges()
    {
        var list = NewList<TDataUser>();
        list.resetPos = true;
        var users = new List<TDataUser> { User("a"), User("b"), User("c") };

        list.RefreshData(users);
        Assert.Equal(3, list.ItemList.Count);
        Assert.All(list.ItemList, i => Assert.True(i.gameObject.activeSelf));
        Assert.Same(users[1].player, list.ItemList[1].player);
        Assert.Equal(1f, list.GetComponent<ScrollRect>().normalizedPosition.x);

        var changed = new Player { user = new User { userId = "b" } };
        EventMgr.Ins.Send("UserChanged", changed);
        Assert.Same(changed, users[1].player);
        Assert.Same(changed, list.ItemList[1].player);

        list.RefreshData(new List<TDataUser> { User("d") });
        Assert.Equal(3, list.ItemList.Count);
        Assert.Equal(new[] { true, false, false }, list.ItemList.ConvertAll(i => i.gameObject.activeSelf));

        var others = NewList<TDataBase>();
        others.RefreshData(new List<TDataBase> { new TDataBase() });
        EventMgr.Ins.Send("UserChanged", changed);
        Assert.Equal(1, others.ItemList[0].refreshed);
    }

    [Fact]
    public void TabButtonSwapsSprites()
    {
        Sprite normal = new Sprite(), pressed = new Sprite(), highlighted = new Sprite();
        var go = new GameObject("Tab");
        var image = go.AddComponent<Image>();
        image.sprite = normal;
        var button = go.AddComponent<Button>();
        button.image = image;
        button.spriteState = new SpriteState { pressedSprite = pressed, highlightedSprite = highlighted };
        var tab = go.AddComponent<TabButton>();

        tab.OnPointerEnter(null);
        Assert.Same(highlighted, image.sprite);
        tab.OnPointerExit(null);
        Assert.Same(normal, image.sprite);
        tab.SetSelect(true);
        Assert.Same(pressed, image.sprite);
        tab.OnPointerEnter(null);
        Assert.Same(pressed, image.sprite);
    }
}
