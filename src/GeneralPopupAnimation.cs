using CalviNor;
using CalviNor.UIAnimation;

/// <summary>
/// A popup's opening and closing: Show grows it in from nothing, Close shrinks it away, hides it
/// and then runs the callback.
/// </summary>
public class GeneralPopupAnimation : UITweenPopupAnimation
{
    public void Show(MethodVoid callback = null)
    {
        SetInitStatus(false, true);
        Play(true, callback);
    }

    public void Close(MethodVoid callback)
    {
        Play(false, callback);
    }
}
