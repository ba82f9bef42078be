/*
 * Base for animated UI screens: Open and Close fire Animator triggers, and the animation-end
 * callbacks either register this screen as the current one or run a pending close action.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AScreen : MonoBehaviour
{
    protected Animator animator;
    /// <summary>
    /// Stays null unless a subclass sets it, in which case OnCloseAnimationEnd does nothing.
    /// </summary>
    protected Action ActionAfterCloseAnimation;

    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public virtual void Open()
    {
        animator.SetTrigger("Open");
    }

    public virtual void Close()
    {
        animator.SetTrigger("Close");
    }

    protected virtual void OnOpenAnimationEnd()
    {
        UIManager.Instance.currentScreen = this;
    }

    private void OnCloseAnimationEnd()
    {
        ActionAfterCloseAnimation?.Invoke();
    }

    protected virtual void OnDestroy()
    {
    }
}
