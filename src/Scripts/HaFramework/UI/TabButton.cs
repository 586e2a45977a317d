/*
 * A tab button that swaps its sprite itself instead of using the Button's transition. Init turns
 * the transition off and copies the normal, pressed and highlighted sprites from the Button; a
 * selected tab shows the pressed sprite, and hovering shows the highlighted sprite only on
 * unselected tabs.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TabButton : EventTrigger
{
    public Button button;

    /// <summary>
    /// 正常状态
    /// </summary>
    public Sprite normalSprite;

    /// <summary>
    /// 按下状态
    /// </summary>
    public Sprite pressedSprite;

    /// <summary>
    /// 高亮状态
    /// </summary>
    public Sprite highlightedSprite;

    public bool select;

    void Awake()
    {
        Init();
    }

    private void Init()
    {
        // Runs once; each entry point calls it, so SetSelect works even before Awake.
        if (button != null)
            return;

        button = GetComponent<Button>();
        button.transition = Selectable.Transition.None;
        normalSprite = button.image.sprite;
        pressedSprite = button.spriteState.pressedSprite;
        highlightedSprite = button.spriteState.highlightedSprite;
    }

    public void SetSelect(bool select)
    {
        this.Init();
        this.select = select;
        Sprite sprite = this.select ? this.pressedSprite : this.normalSprite;
        this.button.image.sprite = sprite;
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);

        this.Init();
        if (!this.select)
        {
            this.button.image.sprite = this.highlightedSprite;
        }
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);

        this.Init();
        if (!this.select)
        {
            this.button.image.sprite = this.normalSprite;
        }
    }
}
