/*
 * Singleton that moves the game between modes. It starts, restarts and ends a run, and it opens
 * the choice, answer and recap screens for SequenceManager. It resumes playback by calling
 * SequenceManager.PlayNextSequence. EndGame uploads the collected data and turns revisionRatio
 * into the choice that picks the ending.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    // SINGLETON
    private static GameManager _instance;
    public static GameManager Instance => _instance;

    [HideInInspector] public bool isFirstGame = true;

    [HideInInspector] public float revisionRatio;

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
    }

    // START BUTTON VIA GameManager Component
    public void StartGame()
    {
        // Clears both answer-type ratios before the first sequence plays.
        SequenceManager.Instance.answerTypeCognitiveReevaluationRatio = SequenceManager.Instance.answerTypeEmotionalSupressionRatio = 0f;
        
        SetModeSequence();

        UIManager.Instance.ShowScreen(UIManager.SCREEN.HUD);
    }

    // RESTART BUTTON VIA GameManager Component
    public void RestartGame()
    {
        // Reloading the scene rebuilds every scene object, these singletons included, with fresh
        // state.
        SceneManager.LoadScene("Main");
    }

    public void EndGame()
    {
        var identifier = ReadAndWriteDatas.instance.datas.identifier.ToString();
        Debug.Log("Identifier = " + identifier);
        // The upload runs only when the identifier text is not empty.
        if(identifier != "")
        {
            ReadAndWriteDatas.instance.WriteDatasToServer();
        }

        // A revisionRatio of exactly 1 gives A and exactly 0 gives B; anything in between, such as
        // 0.5, gives C. SetModeSequence then appends that choice to the END sequence's next ID.
        SequenceManager.Instance.NextChoice = revisionRatio == 1f ? Sequence.CHOICE.A : (revisionRatio == 0f ? Sequence.CHOICE.B : Sequence.CHOICE.C);

        SetModeSequence();
    }
    
    public void SetModeRecap()
    {
        UIManager.Instance.ShowScreen(UIManager.SCREEN.RECAP);
    }

    public void SetModeSequence()
    {
        SequenceManager.Instance.PlayNextSequence();
    }

    public void SetModeChoice(Sequence lastSequence)
    {
        UIManager.Instance.ShowScreen(UIManager.SCREEN.CHOICE);

        UIManager.Instance.screens[UIManager.SCREEN.CHOICE].GetComponent<ChoiceScreen>().Init(lastSequence);
    }

    public void SetModeAnswer(string currentSequenceID)
    {
        // The first five characters form the question key, so "S1/02/C" gives "S1/02". An ID
        // shorter than five characters makes Substring throw.
        string key = currentSequenceID.Substring(0, 5);
        var answerDatas = TextsDatas.answersDatas[key];

        string answerA = TextsDatas.choicesDatas[key + "/" + answerDatas.rightAnswers[0].ToString()];
        // The second right answer is looked up only if there are at least two. Otherwise null
        // tells AnswerScreen to hide its second block.
        string answerB = answerDatas.rightAnswers.Count > 1 ? TextsDatas.choicesDatas[key + "/" + answerDatas.rightAnswers[1].ToString()] : null;

        UIManager.Instance.ShowScreen(UIManager.SCREEN.ANSWER);

        UIManager.Instance.screens[UIManager.SCREEN.ANSWER].GetComponent<AnswerScreen>().Init(answerA, answerB, answerDatas.commentary );
    }

    private void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }
}
