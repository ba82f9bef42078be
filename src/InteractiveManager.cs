/*
 * Handles player input during interactive sequences. SequenceManager calls SetInteractivity, which
 * stores a per-frame handler in DoAction, and Update invokes that handler every frame. The tap,
 * hold and swipe handlers count actions, drive the HUD fills and feedback, and call
 * LeaveInteractivity once enough actions are done. LeaveInteractivity hides the HUD controls, goes
 * back to the idle handler and asks GameManager for the next sequence. Anguish sets the idle
 * handler, so no input here ends that sequence.
 */
using System;
using UnityEngine;

public class InteractiveManager : MonoBehaviour
{
    // SINGLETON
    private static InteractiveManager _instance;
    public static InteractiveManager Instance => _instance;

    [Header("Work Settings")]
    [SerializeField, Range(0f, 1f)] private float stressWorkPerSequence = 0.125f;
    [SerializeField] private int stressTapCountPerSequence = 30;
    [SerializeField, Range(0f, 1f)] private float reguWorkPerSequence = 0.25f;
    [SerializeField] private int reguTapCountPerSequence = 30;

    [Header("Swipe Settings")]
    [SerializeField] private float swipeMinDistance = 0.1f;
    [SerializeField] private int swipeCountPerSequence = 15;

    /* AND MORE */
    private Vector2 swipeStartPos = Vector2.zero;

    [Header("Focus Settigs")]
    [SerializeField] private float timeToHold = 2f;
    [SerializeField] private int holdCountPerSequence = 5;

    /* AND EVEN MORE */
    private SequenceInteractive.INTERACTIVE_TYPE currentInteractiveType;
    private Action DoAction;
    private HUD hud;
    private int currentActionCount;
    private float tapCountPerSequence;
    private float workPerSequence;
    private float currentHoldTime;
    private bool isSwiping;
    private bool isHolding;
    private bool hasDoneCorrectSwipe;


    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;

        // Starts idle, so Update does nothing until a sequence asks for input.
        SetModeVoid();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Read in Start, after UIManager's Awake has filled its screen table.
        hud = UIManager.Instance.screens[UIManager.SCREEN.HUD] as HUD;
    }


    public void SetInteractivity(SequenceInteractive.INTERACTIVE_TYPE type)
    {
        currentInteractiveType = type;
        // The action count and the swipe result start again for every interactive sequence.
        currentActionCount = 0;
        hasDoneCorrectSwipe = false;

        // ENABLE ACTION ITEMS
        hud.SetInteractiveUIVisibility(type, true);

        switch (type)
        {
            case SequenceInteractive.INTERACTIVE_TYPE.STRESS:
                SetModeWork(stressTapCountPerSequence, stressWorkPerSequence);
                break;

            case SequenceInteractive.INTERACTIVE_TYPE.ANGUISH:
                SetModeAnguish();
                break;

            case SequenceInteractive.INTERACTIVE_TYPE.GIVE_UP:
                SetModeGiveUp();
                break;

            case SequenceInteractive.INTERACTIVE_TYPE.EMO_REGU_FOCUS:
                SetModeFocus();
                break;

            case SequenceInteractive.INTERACTIVE_TYPE.EMO_REGU_WORK:
                SetModeWork(reguTapCountPerSequence, reguWorkPerSequence);
                break;
        }
    }

    private void LeaveInteractivity()
    {
        hud.SetInteractiveUIVisibility(currentInteractiveType, false);
        // Idle is set before the next sequence starts. PlaySequence may call SetInteractivity and
        // install a new handler, and setting idle afterwards would overwrite it.
        SetModeVoid();

        GameManager.Instance.SetModeSequence();
    }


    private void Update()
    {
        DoAction?.Invoke();
    }

    private void SetModeWork(float tapCountPerSequence, float workPerSequence)
    {
        this.tapCountPerSequence = tapCountPerSequence;
        this.workPerSequence = workPerSequence;
        DoAction = DoActionWork;
    }

    private void SetModeFocus()
    {
        DoAction = DoActionFocus;
    }

    private void SetModeAnguish()
    {
        SetModeVoid();
    }

    private void SetModeGiveUp()
    {
        DoAction = DoActionGiveUp;
    }

    private void SetModeVoid()
    {
        DoAction = DoActionVoid;
    }

    private void DoActionWork()
    {
        if (Input.GetMouseButtonDown(0))
        {
            currentActionCount++;

            // tapCountPerSequence is a float, so this is float division. With the STRESS defaults,
            // 15 taps give 15/30 = 0.5 and a work fill of 0.5 × 0.125 = 0.0625.
            float ratio = currentActionCount / tapCountPerSequence;

            // SET WORK
            float revisionRatio = hud.SetRevisionWorkFillAmount(ratio * workPerSequence, ratio);

            hud.PlayActionFeedback(true);

            // Ends after the set number of taps, or earlier if the HUD reports the revision ratio
            // at 1.
            if (currentActionCount >= tapCountPerSequence || revisionRatio == 1f)
            {
                // LAUNCH NEXT SEQUENCE
                LeaveInteractivity();
            }
        }
    }

    private void DoActionFocus()
    {
        // Each new press restarts the hold timer from zero.
        if (Input.GetMouseButtonDown(0))
        {
            isHolding = true;
            currentHoldTime = 0f;
        }

        if (Input.GetMouseButton(0) && isHolding)
        {
            currentHoldTime += Time.deltaTime;

            float ratio = currentHoldTime / timeToHold;

            // Each full hold adds 1/holdCountPerSequence of the fill. With 5 holds of 2 s, holding
            // for 1 s passes 0.2 × 0.5 = 0.1.
            float workRatio = hud.SetFocusWorkFillAmount((1f / holdCountPerSequence) * ratio);

            if (currentHoldTime >= timeToHold)
            {
                isHolding = false;
                currentActionCount++;

                bool hasFinished = currentActionCount >= holdCountPerSequence;

                hud.SetFocusFillAmount(workRatio, hasFinished);
                hud.PlayActionFeedback(true);

                if (hasFinished)
                {
                    LeaveInteractivity();
                }

                // Returning skips the release check for this frame. currentHoldTime stays at or
                // above timeToHold until the next press, so releasing after a completed hold gives
                // no error feedback.
                return;
            }
        }

        // CHECK ERROR
        if (Input.GetMouseButtonUp(0))
        {
            // Only a release before the hold completes counts as an error, but the partial fill is
            // cleared on every release.
            if (currentHoldTime < timeToHold)
            {
                hud.PlayActionFeedback(false);
            }

            isHolding = false;
            hud.ResetFocusWorkFillAmount();
        }
    }

    private void DoActionGiveUp()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isSwiping = true;
            swipeStartPos = Input.mousePosition;
        }

        if (Input.GetMouseButton(0) && isSwiping)
        {
            // DETECT IF SWIPE IS LONG ENOUGH TO COUNT AS SWIPE ACTION
            float distance = Vector2.Distance(swipeStartPos, Input.mousePosition);

            if (distance > swipeMinDistance)
            {
                // Clearing isSwiping means at most one swipe is counted per press.
                isSwiping = false;
                currentActionCount++;

                hasDoneCorrectSwipe = true;

                if (currentActionCount >= swipeCountPerSequence)
                {
                    // Leaving switches to the idle handler, so releasing this final swipe gives no
                    // feedback.
                    LeaveInteractivity();
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            isSwiping = false;

            // ADD FEEDBACK IN HUD
            hud.PlayActionFeedback(hasDoneCorrectSwipe);

            if (hasDoneCorrectSwipe)
            {
                hasDoneCorrectSwipe = false;
            }
        }
    }

    private void DoActionVoid()
    {
        //DO NOTHING
    }

    private void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }
}
