/*
 * Shows a question with as many answer buttons as the current sequence offers, pops them in one
 * after another, then runs a timed fill that picks the sequence's default choice when it
 * completes. Init sets the question text and places the buttons. OnOpenAnimationEnd fills the
 * labels, gives them one shared font size and starts the pop tweens, and the last pop to finish
 * starts the timer. A click or the timer's end both go through SelectChoice, which stops the
 * effects, closes the screen and records the answer in SequenceManager and in the saved data slot
 * for that question.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChoiceScreen : AScreen
{
    /// <summary>
    /// Button order matters: index i maps to Sequence.CHOICE i, to its label key and to the
    /// container it sits in.
    /// </summary>
    [Header("Buttons")]    [SerializeField] List<Button> choiceButtons = new List<Button>();
    [SerializeField] Transform buttonContainerTop;
    [SerializeField] Transform buttonContainerBottom;

    [Header("Chrono")]
    [SerializeField] Image chronoFill;
    [SerializeField] Transform brain;
    [SerializeField] GameObject infinitySign;
    [SerializeField] float chronoAdditionalDuration = 5;
    [SerializeField] float chronoDurationPerSentence = 5;
    [SerializeField] float chronoShakeStartStrength = 2;
    [SerializeField] float chronoShakeStrength = 8;
    [SerializeField] float chronoShakeStartSpeed = 50;
    [SerializeField] float chronoShakeAdditionalSpeed = 20;

    [Header("Question")]
    [SerializeField] TextMeshProUGUI questionText;

    [Header("Chrono Animation")]
    [SerializeField] AnimationCurve chronoFillCurve;
    [SerializeField] ParticleSystem smokeParticles;
    [SerializeField] Gradient heatGradient;

    [Header("Button Animation")]
    [SerializeField] float buttonAppearDuration = 1;
    [SerializeField] float buttonAppearDelay = 0.2f;
    [SerializeField] AnimationCurve buttonAppearCurve;

    [Header("Sound")]
    [SerializeField] AudioSource popSound;
    [SerializeField] Transform chronoSound;

    //Local Vars
    Tween[] popButtonTweens;
    Tween chronoTween;
    Sequence lastSequence;
    AudioSource heatingSound;

    /// <summary>
    /// Counts pop tweens still running; the timer starts when this reaches zero.
    /// </summary>
    int buttonNotAppeared;
    float chronoCompletion;

    float choiceTextMinimumFontSize;

    protected override void Awake()
    {
        base.Awake();

        heatingSound = chronoSound.GetChild(0).GetComponent<AudioSource>();
    }

    void Start()
    {
        // Holds one slot per button index, filled in OnOpenAnimationEnd; slots of buttons that are
        // not shown stay null.
        popButtonTweens = new Tween[TextsDatas.choicesDatas.Count];

        for (int i = 0; i < choiceButtons.Count; i++)
        {
            // Copy of i, so each listener keeps its own index instead of sharing the loop
            // variable.
            int index = i;
            choiceButtons[index].onClick.AddListener(() => OnClickChoiceBTN(index));
        }
    }

    public void Init(Sequence lastSequence)
    {
        chronoFill.fillAmount = 0;
        this.lastSequence = lastSequence;
        buttonNotAppeared = lastSequence.NumChoice;

        questionText.text = TextsDatas.questionsDatas[lastSequence.ID];

        for (int i = 0; i < choiceButtons.Count; i++)
        {
            choiceButtons[i].gameObject.SetActive(false);
        }

        Transform buttonContainer;
        for (int i = 0; i < lastSequence.NumChoice; i++)
        {
            // Even indexes go to the top container and odd ones to the bottom, so with four
            // choices buttons 0 and 2 sit above 1 and 3.
            buttonContainer = i % 2 == 0 ? buttonContainerTop : buttonContainerBottom;
            choiceButtons[i].transform.SetParent(buttonContainer);
        }
    }

    public override void Close()
    {
        base.Close();
        // After the close animation, control returns to the sequence mode.
        ActionAfterCloseAnimation = GameManager.Instance.SetModeSequence;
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

        // Starts at infinity so the first auto-sized label always becomes the running minimum.
        choiceTextMinimumFontSize = Mathf.Infinity;

        Button choiceBTN;
        TextMeshProUGUI choiceBTNText;
        bool shouldEnable;
        for (int i = 0; i < choiceButtons.Count; i++)
        {
            shouldEnable = lastSequence.NumChoice > i;
            choiceBTN = choiceButtons[i];
            choiceBTN.gameObject.SetActive(shouldEnable);
            // Buttons stay unclickable until StartChrono, so nothing can be picked while they are
            // still popping in.
            choiceBTN.interactable = false;
            if (shouldEnable)
            {
                choiceBTNText = choiceBTN.GetComponentInChildren<TextMeshProUGUI>();
                // The label key is the next sequence ID, a slash, then the CHOICE enum name for
                // this index.
                choiceBTNText.text = TextsDatas.choicesDatas[lastSequence.NextSequenceID + "/" + ((Sequence.CHOICE)i).ToString()];

                choiceTextMinimumFontSize = GetChoiceBTNMinimumFontSize(choiceBTNText);
                popButtonTweens[i] = PlayChoiceBTNAnimation(choiceBTN.transform, i);
            }
        }

        // Applied after the loop, once every shown label has been measured.
        SetChoiceBTNTextFontSize();
    }

    float GetChoiceBTNMinimumFontSize(TextMeshProUGUI text)
    {
        // Auto-sizing plus a forced mesh update makes fontSize hold the size that fits this
        // label's box before it is compared.
        text.enableAutoSizing = true;
        text.ForceMeshUpdate();

        return text.fontSize < choiceTextMinimumFontSize ? text.fontSize : choiceTextMinimumFontSize;
    }

    void SetChoiceBTNTextFontSize()
    {
        TextMeshProUGUI choiceBTNText;
        foreach (var buttonBTN in choiceButtons)
        {
            choiceBTNText = buttonBTN.GetComponentInChildren<TextMeshProUGUI>(true);
            // Auto-size is switched off so every label, shown or hidden, keeps the one smallest
            // size and the labels look uniform.
            choiceBTNText.enableAutoSizing = false;
            choiceBTNText.fontSize = choiceTextMinimumFontSize;
        }
    }

    void OnClickChoiceBTN(int choiceIndex)
    {
        //Kill Preview Animations
        if (chronoTween != null) chronoTween.Kill();
        // Entries for buttons that never animated stay null and are skipped.
        foreach (var buttonTween in popButtonTweens)
        {
            buttonTween?.Kill();
        }

        UIManager.Instance.PlayClickSound();

        SelectChoice(choiceIndex);
    }

    Tween PlayChoiceBTNAnimation(Transform btn, int index)
    {
        // Scales each button up from zero to its set scale; button i waits i * buttonAppearDelay,
        // so with the default 0.2 the third button starts at 0.4 seconds. Each completion lowers
        // buttonNotAppeared.
        return btn
                    .DOScale(Vector3.zero, buttonAppearDuration)
                    .OnPlay(() =>   popSound.PlayOneShot(popSound.clip))
                    .OnComplete(() =>
                    {
                        buttonNotAppeared--;
                        if (buttonNotAppeared <= 0)
                        {
                            StartChrono();
                        }
                    })
                    .SetDelay(index * buttonAppearDelay)
                    .SetEase(buttonAppearCurve)
                    .From();
    }

    void StartChrono()
    {
        foreach (var buttonBTN in choiceButtons)
        {
            buttonBTN.interactable = true;
        }

        // On a first game the infinity sign shows and the timer never runs, so no default choice
        // is taken automatically; the buttons were already enabled above.
        infinitySign.SetActive(GameManager.Instance.isFirstGame);

        if (GameManager.Instance.isFirstGame)
            return;

        heatingSound.Play();
        smokeParticles.Play();
        // The length is chronoDurationPerSentence per choice plus chronoAdditionalDuration; with
        // the defaults and three choices that is 5 * 3 + 5 = 20 seconds.
        chronoTween = chronoFill.DOFillAmount(1, chronoDurationPerSentence * lastSequence.NumChoice + chronoAdditionalDuration)
                                .SetEase(chronoFillCurve)
                                .OnUpdate(() => UpdateChronoRisingAnimation())
                                .OnComplete(() =>
                                {
                                    chronoSound.GetChild(1).GetComponent<AudioSource>().Play();
                                    // On timeout the sequence's DefaultChoice is taken as if it
                                    // had been clicked.
                                    SelectChoice((int)lastSequence.DefaultChoice);
                                });
    }

    void UpdateChronoRisingAnimation()
    {
        // Linear time progress from 0 to 1, passed through the fill curve so colour and shake
        // follow the eased fill rather than raw time.
        chronoCompletion = chronoTween.Elapsed() / chronoTween.Duration();
        float curveCompletion = chronoFillCurve.Evaluate(chronoCompletion);
        chronoFill.color = heatGradient.Evaluate(curveCompletion);

        var emission = smokeParticles.emission;
        // Smoke rises linearly to three particles a second at the end.
        emission.rateOverTime = 3 * chronoCompletion;

        var sinValue = Mathf.Sin(Time.time * chronoShakeStartSpeed + curveCompletion * chronoShakeAdditionalSpeed);
        // Shake starts at chronoShakeStartStrength degrees either way and swings wider as the curve
        // rises, by up to chronoShakeStrength more.
        brain.eulerAngles = new Vector3(0, 0, (chronoShakeStartStrength + curveCompletion * chronoShakeStrength) * sinValue);
    }

    void SelectChoice(int choiceIndex)
    {
        // One choice a question: buttons go off at once, so a second click, also during the close
        // animation, picks nothing.
        foreach (var buttonBTN in choiceButtons)
        {
            buttonBTN.interactable = false;
        }

        // Resets the shake pose so the next question starts level.
        brain.eulerAngles = Vector3.zero;
        heatingSound.Stop();
        smokeParticles.Stop();

        Close();
        SequenceManager.Instance.NextChoice = (Sequence.CHOICE)choiceIndex;

        // The question number is the second character of the sequence ID: '0' to '4' store the
        // answer in answerQ1 to answerQ5, and any other character only logs an error.
        switch ((int)char.GetNumericValue(lastSequence.ID[1]))
        {
            case 0:
                ReadAndWriteDatas.instance.datas.answerQ1 = SequenceManager.Instance.NextChoice;
                break;
            case 1:
                ReadAndWriteDatas.instance.datas.answerQ2 = SequenceManager.Instance.NextChoice;
                break;
            case 2:
                ReadAndWriteDatas.instance.datas.answerQ3 = SequenceManager.Instance.NextChoice;
                break;
            case 3:
                ReadAndWriteDatas.instance.datas.answerQ4 = SequenceManager.Instance.NextChoice;
                break;
            case 4:
                ReadAndWriteDatas.instance.datas.answerQ5 = SequenceManager.Instance.NextChoice;
                break;
            default:
                Debug.LogError("Wrong scenario number");
                break;
        }
    }

    protected override void OnDestroy()
    {
        for (int i = 0; i < choiceButtons.Count; i++)
            choiceButtons[i].onClick.RemoveAllListeners();
    }
}
