/*
 * Adds to a timeline sequence one inspector-set interactive category, which other code reads
 * through the read-only InteractiveType property.
 */
using UnityEngine;

public class SequenceInteractive : Sequence
{
    public enum INTERACTIVE_TYPE 
    {
        STRESS,
        ANGUISH,
        GIVE_UP,
        EMO_REGU_FOCUS,
        EMO_REGU_WORK,
    }

    [Header("Interactive Settings")]
    [SerializeField] private INTERACTIVE_TYPE interarctiveType;

    public INTERACTIVE_TYPE InteractiveType => interarctiveType;
}
