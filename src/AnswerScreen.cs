/*
 * Shows the right answer or answers to a question, with an optional commentary, on a screen that
 * UIManager opens. GameManager.SetModeAnswer calls Init to pass in the texts. Open turns the
 * toggle off so the answers show first. The toggle then swaps between the answers and the
 * commentary. Continue closes the screen and hands GameManager the step that plays the next
 * sequence.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AnswerScreen : AScreen
{
    [SerializeField] private TextMeshProUGUI answerAText;
    [SerializeField] private TextMeshProUGUI answerBText;
    [SerializeField] private TextMeshProUGUI commentaryText;

    [SerializeField] private Toggle clickToKnowMoreBTN;
    [SerializeField] private Button continueBTN;

    [SerializeField] private Color toggleColorOff;
    private Color toggleColorOn = Color.white;

    Image toggleImage;
    TextMeshProUGUI toggleText;


    protected override void Awake()
    {
        base.Awake();

        continueBTN.onClick.AddListener(OnClickContinue);
        // The lambda ignores the new value and reads it back from the toggle. Because a lambda is
        // registered, OnDestroy has to clear it with RemoveAllListeners instead of RemoveListener.
        clickToKnowMoreBTN.onValueChanged.AddListener(x => OnClickKnowMore(clickToKnowMoreBTN));
    }

    void Start()
    {
        toggleImage = clickToKnowMoreBTN.GetComponent<Image>();
        toggleText = clickToKnowMoreBTN.GetComponentInChildren<TextMeshProUGUI>();

        // Colours the toggle for its starting state; later changes recolour it through
        // OnClickKnowMore.
        SetToggleColor(clickToKnowMoreBTN.isOn);
    }

    public override void Close()
    {
        base.Close();
        UIManager.Instance.PlayChalkBoardSound(false);
    }

    public override void Open()
    {
        base.Open();
        UIManager.Instance.PlayChalkBoardSound(true);

        // Setting isOn to false fires onValueChanged only if the toggle was on. In that case
        // OnClickKnowMore plays the off sound and recolours the toggle.
        clickToKnowMoreBTN.isOn = false;
        EnableCommentary(false);
    }

    private void OnClickKnowMore(Toggle toggle)
    {
        UIManager.Instance.PlayToggleSound(toggle.isOn);

        EnableCommentary(toggle.isOn);
        SetToggleColor(clickToKnowMoreBTN.isOn);
    }

    private void EnableCommentary(bool isEnable)
    {
        // The commentary and the answers never show together: showing one block hides the other.
        commentaryText.transform.parent.gameObject.SetActive(isEnable);
        answerAText.transform.parent.parent.gameObject.SetActive(!isEnable);
    }

    private void SetToggleColor(bool isOn)
    {
        toggleImage.color = toggleText.color = isOn ? toggleColorOn : toggleColorOff; 
    }

    private void OnClickContinue()
    {
        UIManager.Instance.PlayClickSound();
        
        Close();

        // Passes GameManager.SetModeSequence to the base screen as its after-close action. It is
        // set once Close() has been called.
        ActionAfterCloseAnimation = GameManager.Instance.SetModeSequence;
    }

    public void Init(string answerA, string answerB, string commentary)
    {
        // A null answerB means there is only one right answer, so the B block is hidden and its
        // text cleared. GameManager passes null when rightAnswers has a single entry.
        bool isDouble = answerB != null;

        answerBText.transform.parent.gameObject.SetActive(isDouble);

        answerAText.text = answerA;
        answerBText.text = isDouble ? answerB : "";

        commentaryText.text = commentary;
    }

    protected override void OnDestroy()
    {
        continueBTN.onClick.RemoveListener(OnClickContinue);
        clickToKnowMoreBTN.onValueChanged.RemoveAllListeners();
    }
}
