/*
 * Singleton that owns the game's screens and shared UI sounds. Awake maps each SCREEN value to its
 * serialized AScreen, and ShowScreen and HideScreen open and close screens by name. Small helpers
 * play the chalkboard, click and toggle sounds and show the hint for the current gesture. The
 * warning screen opens at Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour
{
    // SINGLETON
    private static UIManager _instance;
    public static UIManager Instance => _instance;

    [Header("Sound")]
    [SerializeField] public AudioSource chalkBoardSound;
    [SerializeField] public AudioClip closeChalkBoardSound;
    [SerializeField] public AudioClip openChalkBoardSound;

    [SerializeField] public AudioSource clickSound;
    [SerializeField] public AudioSource switchOnSound;
    [SerializeField] public AudioSource switchOffSound;

    [Header("Screen")]
    [SerializeField] private AScreen warningScreen;
    [SerializeField] private AScreen titleScreen;
    [SerializeField] private AScreen creditsScreen;
    [SerializeField] private AScreen hud;
    [SerializeField] private AScreen choiceScreen;
    [SerializeField] private AScreen answerScreen;
    [SerializeField] private AScreen formScreen;
    [SerializeField] private AScreen recapScreen;

    [Header("ExplainActionTexts")]
    [SerializeField] private GameObject explainSwipe;
    [SerializeField] private GameObject explainTap;
    [SerializeField] private GameObject explainHold;

    [HideInInspector] public AScreen currentScreen;
    [HideInInspector] public SCREEN prevScreen = SCREEN.TITLE;

    public Dictionary<SCREEN, AScreen> screens = new Dictionary<SCREEN, AScreen>();

    // ENUMS
    public enum SCREEN
    {
        WARNING, TITLE, CREDITS, HUD, CHOICE, ANSWER, FORM, RECAP
    }


    // AWAKE
    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;

        // The table is filled in Awake so other components can read it in their Start. Every
        // SCREEN value is added, so lookups never miss, though an unassigned field maps to null.
        screens.Add(SCREEN.WARNING, warningScreen);
        screens.Add(SCREEN.TITLE, titleScreen);
        screens.Add(SCREEN.CREDITS, creditsScreen);
        screens.Add(SCREEN.HUD, hud);
        screens.Add(SCREEN.CHOICE, choiceScreen);
        screens.Add(SCREEN.ANSWER, answerScreen);
        screens.Add(SCREEN.FORM, formScreen);
        screens.Add(SCREEN.RECAP, recapScreen);
    }

    private void Start()
    {
        ShowScreen(SCREEN.WARNING);
    }

    public void ShowScreen(SCREEN screenName)
    {
        // Opens only the named screen; no other screen is closed here.
        screens[screenName].Open();
    }

    public void HideScreen(SCREEN screenName)
    {
        screens[screenName].Close();
    }

    // PLAY CHALK BOARD OPEN SOUND
    public void PlayChalkBoardSound(bool isOpen)
    {
        // Both chalkboard clips share one source, so each call replaces and restarts whatever that
        // source was playing.
        chalkBoardSound.clip = isOpen ? openChalkBoardSound : closeChalkBoardSound;
        chalkBoardSound.Play();
    }

    // PLAY CLICK SOUND
    public void PlayClickSound() 
    {
        clickSound.Play(); 
    }

    // PLAY TOGGLE SOUND
    public void PlayToggleSound(bool isOn)
    {
        // On and off use separate sources, so both can sound at once.
        if (isOn)
        {
            switchOnSound.Play();

            return;
        }

        switchOffSound.Play();
    }

    public void showExplainAction(string actionType)
    {
        // Matches are exact and case-sensitive, so any other string, such as "tap", hides all
        // three hints.
        explainSwipe.SetActive(actionType == "Swipe");
        explainTap.SetActive(actionType == "Tap");
        explainHold.SetActive(actionType == "Hold");
    }

    public void hideExplainAction()
    {
        explainSwipe.SetActive(false);
        explainTap.SetActive(false);
        explainHold.SetActive(false);
    }

    private void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }
}
