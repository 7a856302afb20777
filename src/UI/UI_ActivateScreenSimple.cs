/*
 * A screen whose show and hide go through an Animator, using Show and Hide animations and an
 * IsHidden bool kept in step with the hidden state.
 */
using UnityEngine;

public class UI_ActivateScreenSimple : UI_ActivateBaseScreen
{
    /// <summary>
    /// Hashed once statically, so each call avoids hashing the string again.
    /// </summary>
    private static int ms_iIsHiddenHash = Animator.StringToHash("IsHidden");
    private static int ms_iShowHash = Animator.StringToHash("Show");
    private static int ms_iHideHash = Animator.StringToHash("Hide");

    protected override void SetHiddenState(bool i_bHidden)
    {
        m_tAnimator.SetBool(ms_iIsHiddenHash, i_bHidden);
        // The Animator bool is set before the base class records the hidden state.
        base.SetHiddenState(i_bHidden);
    }

    public override bool HideScreen(bool i_bInstant)
    {
        // The base result replaces the requested instant flag. That value then drives both the
        // animation and the return value.
        i_bInstant = base.HideScreen(i_bInstant);
        PlayAnimation(ms_iHideHash, i_bInstant);
        return i_bInstant;
    }

    public override bool ShowScreen(bool i_bInstant)
    {
        i_bInstant = base.ShowScreen(i_bInstant);
        PlayAnimation(ms_iShowHash, i_bInstant);
        return i_bInstant;
    }
}
