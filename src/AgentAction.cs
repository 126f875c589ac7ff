/*
 * Holds three nested enums with explicit integer values starting at 0: behaviour phases, movement
 * codes and traits. Any code that casts between these enums and ints depends on these numbers.
 */
using UnityEngine;

public class AgentAction
{
    public enum BEHAVIOUR_PHASE { WAITING = 0, PREPARE_CALCULATE = 1, CALCULATING = 2, EXECUTE_BEHAVIOUR = 3, STOP_CALCULATE = 4 }

    public enum CODE
    {
        CANNOT_TRAVEL = 0,
        JUMP = 1,
        WAIT_ELEVEATOR_UP = 2,
        WAIT_ELEVEATOR_DOWN = 3,
        FALL_DOWN = 4
    }

    public enum TRAIT
    {
        OFFENSIVE = 0,
        DEFENSIVE = 1,
        BALANCE = 2,
        TROLLER = 3,
        SUPPORTER = 4,
        GANKER = 5,
        TANKER = 6,
        CAMPER = 7,
        TEAM_TROLLER = 8
    }
}
