/*
 * Title menu with start, credits and quit buttons plus a first-game switch. The switch value lives
 * in GameManager.isFirstGame: Start reads it from PlayerPrefs, and pressing the start button
 * writes it back. The start and credits buttons fire the "FirstClose" animator trigger and leave
 * the next screen to ActionAfterCloseAnimation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TitleScreen : AScreen
{
    [Header("Buttons")]
    [SerializeField] Button startBTN;
    [SerializeField] Button creditsBTN;
    [SerializeField] Button quitBTN;

    [Header("First Game Toggle")]
    [SerializeField] Image firstGameBGImage;
    [SerializeField] Transform firstGameSwitch;
    [SerializeField] Toggle firstGameToggle;
    [SerializeField] Color firstGameOffColor;
    [SerializeField] GameObject firstGameInstructions;

    //Local Vars
    Tween switchTween;
    bool isAutoToggle;

    protected override void Awake()
    {
        base.Awake();

        creditsBTN.onClick.AddListener(OnClickCredits);
        startBTN.onClick.AddListener(OnClickStart);
        quitBTN.onClick.AddListener(OnQuit);
        firstGameToggle.onValueChanged.AddListener(OnClickFirstGame);
    }

    void Start()
    {
        // The isOn assignment below fires the listener only on a change; this flag keeps that call
        // silent.
        isAutoToggle = true;
        // Only a missing key, which returns the default 3, counts as a first game; the stored
        // values 1 and 0 both read back as false.
        GameManager.Instance.isFirstGame = PlayerPrefs.GetInt("firstGame", 3) == 3;
        firstGameToggle.isOn = GameManager.Instance.isFirstGame;
        // The same value raises no change, so the switch is set up here, still silent.
        if (isAutoToggle)
            OnClickFirstGame(firstGameToggle.isOn);
    }

    void OnClickFirstGame(bool value)
    {
        // Kills any running slide so quick toggles do not stack tweens.
        if (switchTween != null) switchTween.Kill();

        // The pivot X slides the knob over a quarter second: 0 when on, 1 when off.
        float pivotX = value ? 0 : 1;
        switchTween = (firstGameSwitch as RectTransform).DOPivotX(pivotX, .25f);

        firstGameBGImage.color = value ? Color.white : firstGameOffColor;
        firstGameSwitch.GetComponent<Image>().color = value ? Color.white : firstGameOffColor;

        GameManager.Instance.isFirstGame = value;
        firstGameInstructions.SetActive(value);

        // Set only while Start assigns isOn, so that call plays no sound.
        if (isAutoToggle)
        {
            isAutoToggle = false;
            return;
        }

        UIManager.Instance.PlayToggleSound(value);
    }

    public override void Close()
    {
        base.Close();

        UIManager.Instance.PlayChalkBoardSound(false);
    }

    void OnQuit()
    {
        UIManager.Instance.PlayClickSound();
        ActionAfterCloseAnimation = null;
        Application.Quit();
    }

    void OnClickCredits()
    {
        UIManager.Instance.PlayClickSound();
        ActionAfterCloseAnimation = ShowCredit;
        // Uses the animator trigger rather than Close; ShowCredit is kept as the after-close
        // action.
        animator.SetTrigger("FirstClose");
    }

    private void ShowCredit()
    {
        UIManager.Instance.ShowScreen(UIManager.SCREEN.CREDITS);
    }

    void OnClickStart()
    {
        UIManager.Instance.PlayClickSound();
        int isFirstGame = GameManager.Instance.isFirstGame ? 1 : 0;
        // Saves the switch as 1 or 0 before moving on to the form screen.
        PlayerPrefs.SetInt("firstGame", isFirstGame);
        animator.SetTrigger("FirstClose");
        ActionAfterCloseAnimation = () => UIManager.Instance.ShowScreen(UIManager.SCREEN.FORM);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        quitBTN.onClick.RemoveListener(OnQuit);
        creditsBTN.onClick.RemoveListener(OnClickCredits);
        startBTN.onClick.RemoveListener(OnClickStart);
        firstGameToggle.onValueChanged.RemoveListener(OnClickFirstGame);
    }
}
