/*
 * Animates background props each frame: it spins the fan blades, sways the fan's base and blinks
 * three lights by switching emission on their materials. All three blink methods use the same
 * countdown. An off timer runs down, then the light turns on while an on timer runs down, and then
 * both timers are reloaded and the light goes dark. The timers start at zero, so on the first
 * frame each light turns on and off again and its first off phase begins.
 */
using UnityEngine;

public class EnvironementManager : MonoBehaviour
{
    [Header("Emission Objects")]
    [SerializeField] private GameObject modem;
    [SerializeField] private GameObject playstation;
    [SerializeField] private GameObject computer;

    /* PARAMETERS */
    [SerializeField] private float modemTimeBetweenBlink = 1f;
    [SerializeField] private float modemTimeBlinkingOff = 0.2f;
    [SerializeField] private float modemTimeBlinkingOn = 0.1f;
    [SerializeField] private float playstationTimeBlinkingOff = 3f;
    [SerializeField] private float playstationTimeBlinkingOn = 0.5f;
    [SerializeField] private Vector2 computerTimeBlinkingOffRange = new Vector2(1f, 3f);
    [SerializeField] private Vector2 computerTimeBlinkingOnRange = new Vector2(0.1f, 1f);

    [Header("Moving Objects")]
    [SerializeField] private Transform fanBlades;
    [SerializeField] private Transform fanRotator;
    [SerializeField] private float fanBladeSpeed = 10f;
    [SerializeField] private float fanRotatorSpeed = 10f;
    [SerializeField] private float fanRotatorMaxAngle = 10f;

    /* Even more hidden */
    private float fanRotatorStartRotation;
    private float modemBlinkOffElapsedTime;
    private float modemBlinkOnElapsedTime;
    private int modemBlinkCount;
    private int modemBlinkHasToCount;
    private float playstationBlinkOffElapsedTime;
    private float playstationBlinkOnElapsedTime;
    private float computerBlinkOffElapsedTime;
    private float computerBlinkOnElapsedTime;

    // Start is called before the first frame update
    void Start()
    {
        fanRotatorStartRotation = fanRotator.eulerAngles.y;
        // Random.Range with ints excludes the upper bound, so a burst has 1 to 4 blinks.
        modemBlinkHasToCount =  Random.Range(1, 5);
    }

    // Update is called once per frame
    void Update()
    {
        // Multiplying on the right turns the blades about their own z axis, at fanBladeSpeed
        // degrees per second.
        fanBlades.rotation *= Quaternion.Euler(0, 0, fanBladeSpeed * Time.deltaTime);

        // Sets an absolute world rotation with x and z forced to 0. The yaw swings between the
        // start angle plus and minus fanRotatorMaxAngle degrees. At speed 10 one full swing back
        // and forth lasts 2π/10, about 0.63 s.
        fanRotator.rotation = Quaternion.Euler(0, fanRotatorStartRotation + Mathf.Sin(Time.time * fanRotatorSpeed) * fanRotatorMaxAngle, 0);

        BlinkModem();

        BlinkPlaystation();

        BlinkComputer();
    }

    private void BlinkPlaystation()
    {
        playstationBlinkOffElapsedTime -= Time.deltaTime;

        if (playstationBlinkOffElapsedTime <= 0f)
        {
            EnableEmission(true, playstation);

            playstationBlinkOnElapsedTime -= Time.deltaTime;

            if (playstationBlinkOnElapsedTime <= 0f)
            {
                // With the defaults the playstation light is dark for 3 s and then lit for 0.5 s,
                // a cycle of about 3.5 s.
                playstationBlinkOffElapsedTime = playstationTimeBlinkingOff;
                playstationBlinkOnElapsedTime = playstationTimeBlinkingOn;

                EnableEmission(false, playstation);
            }
        }
    }

    private void BlinkComputer()
    {
        computerBlinkOffElapsedTime -= Time.deltaTime;

        if (computerBlinkOffElapsedTime <= 0f)
        {
            EnableEmission(true, computer);

            computerBlinkOnElapsedTime -= Time.deltaTime;

            if (computerBlinkOnElapsedTime <= 0f)
            {
                // Float Random.Range includes both ends, so with the defaults each dark spell
                // lasts 1–3 s and each lit spell 0.1–1 s.
                computerBlinkOffElapsedTime = Random.Range(computerTimeBlinkingOffRange.x, computerTimeBlinkingOffRange.y);
                computerBlinkOnElapsedTime = Random.Range(computerTimeBlinkingOnRange.x, computerTimeBlinkingOnRange.y);

                EnableEmission(false, computer);
            }
        }
    }

    private void BlinkModem()
    {
        modemBlinkOffElapsedTime -= Time.deltaTime;

        if (modemBlinkOffElapsedTime <= 0f)
        {
            EnableEmission(true, modem);

            modemBlinkOnElapsedTime -= Time.deltaTime;

            if (modemBlinkOnElapsedTime <= 0f)
            {
                // One blink is counted each time a lit phase ends.
                modemBlinkCount++;

                modemBlinkOffElapsedTime = modemTimeBlinkingOff;
                modemBlinkOnElapsedTime = modemTimeBlinkingOn;

                EnableEmission(false, modem);

                // Example with a count of 3: lit 0.1 s, dark 0.2 s, lit 0.1 s, dark 0.2 s, lit 0.1
                // s. Then comes the longer dark gap of modemTimeBetweenBlink (1 s) and a new
                // random count.
                if (modemBlinkCount == modemBlinkHasToCount)
                {
                    modemBlinkHasToCount = Random.Range(1, 5);
                    modemBlinkOffElapsedTime = modemTimeBetweenBlink;
                    modemBlinkCount = 0;
                }
            }
        }
    }

    private void EnableEmission(bool isEmitting, GameObject lamp)
    {
        if (isEmitting)
        {
            // Renderer.material gives this renderer its own material instance, so changing the
            // _EMISSION keyword affects only this lamp.
            lamp.GetComponent<Renderer>().material.EnableKeyword("_EMISSION");
        }
        else
        {
            lamp.GetComponent<Renderer>().material.DisableKeyword("_EMISSION");
        }
    }
}
