/*
 * Drives the in-game revision and focus bars, the particles at the press point and the help
 * animations for each interactive type. Each bar has a committed filler and a work filler:
 * SetRevisionWorkFillAmount and SetFocusWorkFillAmount preview progress on the work filler at
 * once, while SetRevisionFillAmount and SetFocusFillAmount tween the committed filler. A focus
 * multiplier rises by 2 when a focus phase finishes and falls by 2 when a work phase is committed.
 * While it is above zero, it scales revision progress. SetInteractiveUIVisibility is the entry
 * point that shows or hides the bars for each interactive type.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HUD : AScreen
{
    [Header("Revision")] [SerializeField] Transform revisionBar;
    [SerializeField] Image revisionFiller;
    [SerializeField] Image revisionWorkFiller;

    [Header("Focus")]
    [SerializeField] Transform focusBar;
    [SerializeField] Image focusWorkFiller;
    [SerializeField] Image focusFiller;
    [SerializeField] TextMeshProUGUI focusText;
    [SerializeField] ParticleSystem focusMultiplierUsedPS;

    [Header("Other Elements")]
    [SerializeField] ParticleSystem goodJobParticles;
    [SerializeField] ParticleSystem badJobParticles;
    [SerializeField] Canvas canvas;

    [Header("Settings")]
    [SerializeField] float fillBarDuration = 1f;
    [SerializeField] float barApparitionDuration = 1f;


    //local vars
    float currentFocusMultiplier;

    /// <summary>
    /// Lets the focus particles start once for each use of the multiplier instead of restarting on
    /// every call.
    /// </summary>
    bool canFocusPSStart = true;  

    protected override void Awake()
    {
        base.Awake();

        revisionFiller.fillAmount = 0;
        revisionWorkFiller.fillAmount = 0;
        focusWorkFiller.fillAmount = 0;
        focusFiller.fillAmount = 0;
        canFocusPSStart = true;
    }

    void Start()
    {
        // Bars start hidden and pop in through ShowBar.
        revisionBar.localScale = Vector3.zero;
        focusBar.localScale = Vector3.zero;
    }

    public void PlayActionFeedback(bool isGood)
    {
        Vector2 pos;
        // The mouse position becomes a local point on the canvas, then a world point for the
        // particle transform.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out pos);

        pos = canvas.transform.TransformPoint(pos);

        if (isGood)
            PlayParticlesAtPos(goodJobParticles, pos);
        else
            PlayParticlesAtPos(badJobParticles, pos);
    }

    void PlayParticlesAtPos(ParticleSystem ps, Vector2 pos)
    {
        ps.transform.position = pos;
        ps.Play();
    }

    void ShowBar(Transform bar, bool isShowed)
    {
        var scaleEnd = isShowed ? Vector3.one : Vector3.zero;
        // Showing overshoots with an elastic ease; hiding pulls back before shrinking.
        var easeCurve = isShowed ? Ease.OutElastic : Ease.InBack;

        bar.DOScale(scaleEnd, barApparitionDuration).SetEase(easeCurve);
    }

    void ShowBothBar(bool isShowed)
    {
        ShowBar(revisionBar, isShowed);
        ShowBar(focusBar, isShowed);
    }

    void SetWorkSequence(bool isShowed)
    {
        if (isShowed)
            ShowBothBar(isShowed);
        else
            SetRevisionFillAmount(revisionWorkFiller.fillAmount);
    }

    void SetRevisionFillAmount(float amount)
    {
        var revisionRatio = Mathf.Clamp01(amount);
        // The clamped ratio also goes to GameManager, and RecapScreen later shows it.
        GameManager.Instance.revisionRatio = revisionRatio;
        revisionFiller.DOFillAmount(revisionRatio, fillBarDuration).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            ShowBothBar(false);

            currentFocusMultiplier -= 2;
            // Floors the multiplier at zero: a multiplier of 2 becomes 0 and shows "0", and one of
            // 4 becomes 2 and shows "X2".
            currentFocusMultiplier = Mathf.Clamp(currentFocusMultiplier, 0, currentFocusMultiplier);
            focusText.text = currentFocusMultiplier == 0 ? "0" : "X" + currentFocusMultiplier.ToString();
        });
    }

    public float SetRevisionWorkFillAmount(float amount, float ratio)
    {
        // With a multiplier, each call also scales the step and drains the focus bar to 1 - ratio;
        // the particles run until the focus bar reaches zero.
        if (currentFocusMultiplier != 0)
        {
            amount *= currentFocusMultiplier;
            focusFiller.fillAmount = 1 - ratio;

            var emission = focusMultiplierUsedPS.emission;
            emission.rateOverTime = 5 * currentFocusMultiplier;

            if (canFocusPSStart)
            {
                canFocusPSStart = false;
                focusMultiplierUsedPS.Play();
            }

            if (focusFiller.fillAmount <= 0)
            {
                canFocusPSStart = true;
                focusMultiplierUsedPS.Stop();
            }
        }

        // The preview is the committed value plus the step, clamped to 1: committed 0.5 with a 0.1
        // step and multiplier 2 gives 0.7, which is also returned.
        return revisionWorkFiller.fillAmount = Mathf.Clamp01(revisionFiller.fillAmount + amount);
    }

    public void SetFocusFillAmount(float amount, bool isFinished)
    {
        focusFiller.DOFillAmount(Mathf.Clamp01(amount), fillBarDuration).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            if (isFinished)
            {
                // A finished focus phase adds 2 to the multiplier and hides the focus bar; an
                // unfinished one only animates the fill.
                currentFocusMultiplier += 2;
                focusText.text = "X" + currentFocusMultiplier.ToString();

                focusWorkFiller.fillAmount = 0;
                ShowBar(focusBar, false);
            }
        });
    }

    public float SetFocusWorkFillAmount(float amount)
    {
        // Same preview pattern as revision, but with no multiplier.
        return focusWorkFiller.fillAmount = Mathf.Clamp01(focusFiller.fillAmount + amount);
    }

    public void ResetFocusWorkFillAmount()
    {
        // Drops an unconfirmed focus preview back to the committed value.
        focusWorkFiller.fillAmount = focusFiller.fillAmount;
    }

    public void SetInteractiveUIVisibility(SequenceInteractive.INTERACTIVE_TYPE type, bool isShowed)
    {
        switch (type)
        {
            case SequenceInteractive.INTERACTIVE_TYPE.STRESS:
                SetInteractiveHelpVisibility(isShowed, "Tap", "StopTap");
                SetWorkSequence(isShowed);
                break;
            case SequenceInteractive.INTERACTIVE_TYPE.GIVE_UP:
                SetInteractiveHelpVisibility(isShowed, "Swipe", "StopSwipe");
                break;
            case SequenceInteractive.INTERACTIVE_TYPE.EMO_REGU_FOCUS:

                SetInteractiveHelpVisibility(isShowed, "Hold", "StopHold");

                if (isShowed)
                {
                    // The focus filler empties each time a focus phase is shown.
                    focusFiller.fillAmount = 0;
                    ShowBar(focusBar, isShowed);
                }

                break;
            case SequenceInteractive.INTERACTIVE_TYPE.EMO_REGU_WORK:
                SetInteractiveHelpVisibility(isShowed, "Tap", "StopTap");
                SetWorkSequence(isShowed);
                break;
        }
    }

    void SetInteractiveHelpVisibility(bool isShowed, string inTriggerName, string outTriggerName)
    {
        if (isShowed)
        {
            // The trigger name doubles as the key passed to UIManager for the explanation.
            animator.SetTrigger(inTriggerName);
            UIManager.Instance.showExplainAction(inTriggerName);
        }
        else
        {
            animator.SetTrigger(outTriggerName);
            UIManager.Instance.hideExplainAction();
        }
    }
}
