using UnityEngine;
using UnityEngine.Playables;


/// <summary>
/// Sequence is a class that represent a sequence in the game
/// </summary>
[RequireComponent(typeof(PlayableDirector))]
public class Sequence : MonoBehaviour
{
    /// <summary>
    /// Tells the game what follows when this sequence finishes playing.
    /// </summary>
    public enum OUTPUT_TYPE
    {
        SEQUENCE, //output is another sequence
        CHOICE_SCREEN, //output is a choice, so another screen will appear
        ANSWER, //output is the answer of a question, so the explanation of the answer will appear after the sequence
        END, //output is the end of the game
        RECAP_SCREEN, //output is the recap of the level
    }

    /// <summary>
    /// Choice letters; their names form the last part of a choice text key, as in "S1/02/A".
    /// </summary>
    public enum CHOICE
    {
        A,
        B,
        C,
        D,
        E,
        F,
        G
    }

    [Header("General Settings")] 
    [SerializeField] private string id;
    [SerializeField] private string nextSequenceID;
    [SerializeField] private OUTPUT_TYPE outputType;

    [Header("Choice Settings")]
    [SerializeField] private int numChoice = 2;
    [SerializeField] private CHOICE defaultChoice;

    /// <summary>
    /// Set from outside once the timeline has reached its last frame.
    /// </summary>
    [HideInInspector] public bool hasReachLastFrame = false;

    protected PlayableDirector playable;

    public string ID => id;
    public string NextSequenceID => nextSequenceID;
    public OUTPUT_TYPE OutputType => outputType;
    public PlayableDirector Playable => playable;
    public int NumChoice => numChoice;
    public CHOICE DefaultChoice => defaultChoice;

    void Awake()
    {
        // RequireComponent guarantees a PlayableDirector on this object, so the lookup finds one.
        playable = GetComponent<PlayableDirector>();
    }
}
