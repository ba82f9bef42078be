/*
 * End-of-game summary that animates a slider between two answer styles and the revision bar, then
 * sets RestartGame to run after the menu button closes it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RecapScreen : AScreen
{
    [SerializeField] Slider answerTypeSlider;
    [SerializeField] Image revisionFiller;

    [SerializeField] Button menuBTN;

    protected override void Awake()
    {
        base.Awake();

        menuBTN.onClick.AddListener(OnClickMenu);
    }

    void Start()
    {
        answerTypeSlider.value = .5f;
    }

    void OnClickMenu()
    {
        UIManager.Instance.PlayClickSound();
        Close();
    }

    public override void Close()
    {
        base.Close();
        ActionAfterCloseAnimation = GameManager.Instance.RestartGame;
        UIManager.Instance.PlayChalkBoardSound(false);
    }

    public override void Open()
    {
        base.Open();
        UIManager.Instance.PlayChalkBoardSound(true);
    }

    protected override void OnOpenAnimationEnd()
    {
        base.OnOpenAnimationEnd();

        // Each ratio is halved and centred on 0.5: suppression 1 with reevaluation 0 ends at 1,
        // and suppression 0.4 with reevaluation 0.6 ends at 0.4.
        float cognitiveRatio = (SequenceManager.Instance.answerTypeCognitiveReevaluationRatio / 2);
        float emoSuppresRatio = (SequenceManager.Instance.answerTypeEmotionalSupressionRatio / 2);

        answerTypeSlider.DOValue(Mathf.Clamp01(emoSuppresRatio - cognitiveRatio + 0.5f), 2f, false).SetEase(Ease.InOutElastic);
        // The 2-second delay lets the slider tween finish first.
        revisionFiller.DOFillAmount(GameManager.Instance.revisionRatio, 2f).SetEase(Ease.OutCubic).SetDelay(2);
    }

    protected override void OnDestroy()
    {
        menuBTN.onClick.RemoveListener(OnClickMenu);
    }
}
