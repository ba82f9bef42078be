/*
 * Plays the game's story as a chain of Sequence components found under cinematicContainer, each
 * registered by its ID. PlayNextSequence picks the next ID from the current sequence's output type
 * and the player's last choice. PlaySequence starts that sequence and turns on input for
 * interactive ones. OnReachSequenceLastFrame either chains straight on or hands over to
 * GameManager for the choice, answer, end or recap screens, which later call PlayNextSequence.
 * Choices are also tallied into two answer-type ratios.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SequenceManager : MonoBehaviour
{
    // SINGLETON
    private static SequenceManager _instance;
    public static SequenceManager Instance => _instance;

    [SerializeField] private Transform cinematicContainer;

    private Dictionary<string, Sequence> sequences = new Dictionary<string, Sequence>();
    private Sequence currentSequence;

    [SerializeField] const string FIRST_SEQUENCE_ID = "S0/00";

    // PLAYER ANSWERS DATAS
    private Sequence.CHOICE nextChoice;
    public Sequence.CHOICE NextChoice { get => nextChoice; set => nextChoice = value; }
    [HideInInspector] public float answerTypeCognitiveReevaluationRatio;
    private int answerTypeCognitiveReevaluationCount;
    [HideInInspector] public float answerTypeEmotionalSupressionRatio;
    private int answerTypeEmotionalSupressionCount;


    private List<string> cognitiveReevaluationAnswers = new List<string>()
    {
        "S1/02/C",
        "S1/02/B",
        "S2/02/C",
        "S2/02/D",
        "S3/02/C",
        "S4/02/B",
        "S4/02/D"
    };

    private List<string> emotionalSupressionAnswers = new List<string>()
    {
        "S1/02/D",
        "S2/02/B",
        "S2/02/E",
        "S3/02/E",
        "S4/02/E"
    };

    void Awake()
    {
        if(_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
    }

    void Start()
    {
        foreach(var child in cinematicContainer.GetComponentsInChildren<Sequence>())
        {
            // Dictionary.Add throws on a duplicate ID, so each sequence under the container needs
            // its own ID.
            sequences.Add(child.ID, child);
        }

        // Loads the text tables that GameManager.SetModeAnswer reads later.
        TextsDatas.InitializeTexts();
    }

    public void PlayNextSequence()
    {
        string id;

        // IF FIRST CINEMATIC
        if (currentSequence == null)
        {
            // With no current sequence, the chain starts at the fixed first ID.
            id = FIRST_SEQUENCE_ID;
        }
        else if (currentSequence.OutputType == Sequence.OUTPUT_TYPE.CHOICE_SCREEN)
        {
            // For example, NextSequenceID "S1/02" and choice C give "S1/02/C". Only IDs reached
            // from a choice screen are tallied.
            id = currentSequence.NextSequenceID + "/" + nextChoice.ToString();
            SavePlayerAnswer(id);
        }
        else if (currentSequence.OutputType == Sequence.OUTPUT_TYPE.END)
        {
            // Joins the ending chosen in GameManager.EndGame in the same way, but records nothing.
            id = currentSequence.NextSequenceID + "/" + nextChoice.ToString();
        }
        else
        {
            id = currentSequence.NextSequenceID;
        }
        
        PlaySequence(id);
    }

    private void SavePlayerAnswer(string id)
    {
        answerTypeEmotionalSupressionCount += CheckAnswerTypeID(id, emotionalSupressionAnswers);
        
        // Divides by 4, so two matching choices give 0.5. The count keeps growing across choices
        // and is not reset in this class.
        answerTypeEmotionalSupressionRatio = answerTypeEmotionalSupressionCount / 4f;


        answerTypeCognitiveReevaluationCount += CheckAnswerTypeID(id, cognitiveReevaluationAnswers);

        answerTypeCognitiveReevaluationRatio = answerTypeCognitiveReevaluationCount / 4f;
    }

    private void PlaySequence(string id)
    {
        // Only choice-screen and interactive sequences are stopped explicitly before switching.
        if (currentSequence?.OutputType == Sequence.OUTPUT_TYPE.CHOICE_SCREEN || currentSequence is SequenceInteractive)
        {
            currentSequence.Playable.Stop();
        }

        // An ID missing from the registry makes this indexer throw KeyNotFoundException.
        if (sequences[id] is SequenceInteractive)
        {
            InteractiveManager.Instance.SetInteractivity((sequences[id] as SequenceInteractive).InteractiveType);
        }

        currentSequence = sequences[id];

        // Rewinds to the playable's initial time, so a sequence that has played before starts
        // again from its beginning.
        currentSequence.Playable.time = currentSequence.Playable.initialTime;

        currentSequence.Playable.Play();
    }

    public void OnReachSequenceLastFrame()
    {
        currentSequence.hasReachLastFrame = true;

        switch (currentSequence.OutputType)
        {
            case Sequence.OUTPUT_TYPE.SEQUENCE:
                PlaySequence(currentSequence.NextSequenceID);
                break;

            case Sequence.OUTPUT_TYPE.CHOICE_SCREEN:
                GameManager.Instance.SetModeChoice(currentSequence);
                break;

            case Sequence.OUTPUT_TYPE.ANSWER:
                // In the first game, answer sequences chain straight on; in later games the answer
                // screen is shown first.
                if (GameManager.Instance.isFirstGame)
                {
                    PlaySequence(currentSequence.NextSequenceID);
                }
                else
                {
                    GameManager.Instance.SetModeAnswer(currentSequence.ID);
                }
                break;

            case Sequence.OUTPUT_TYPE.END:
                GameManager.Instance.EndGame();
                break;

            case Sequence.OUTPUT_TYPE.RECAP_SCREEN:
                GameManager.Instance.SetModeRecap();
                break;
        }
    }

    private int CheckAnswerTypeID(string currentID, List<string> answers)
    {
        foreach(var answer in answers)
        {
            // Exact, case-sensitive match. It returns 1 or 0 so the result can be added to a
            // count.
            if(currentID == answer)
            {
                return 1;
            }
        }

        return 0;
    }

    private void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    [Serializable]
    public struct AnswerDatas
    {
        public List<Sequence.CHOICE> rightAnswers;
        public string commentary;

        public AnswerDatas(List<Sequence.CHOICE> rightAnswers, string commentary)
        {
            this.rightAnswers = rightAnswers;
            this.commentary = commentary;
        }
    }
}
