/*
 * Enumerations shared by the framework: UI panel kinds, the layer a panel sits on, open animations
 * by fade, scale or move, and scene names.
 */
namespace Ha
{
    public enum UIType
    {
        None,
        UITip,
        UIConfirm,
        UIInput,
    }

    public enum UILayer
    {
        Main,
        Pops,
    }

    public enum AnimFadeType
    {
        None,
        FadeHigh,
    }

    public enum AnimScalType
    {
        None,
        ToBig,
        ToSmall,
    }

    public enum AnimMoveType
    {
        None,
        FromTop,
        FromBottom,
        FromLeft,
        FromRight,
    }

    public enum ConstScene
    {
        Load,
    }
}
