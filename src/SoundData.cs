/*
 * Holds the bomb phases, ordered from planting through notice and beeping to explosion.
 */
using UnityEngine;

public class SoundData {

    public enum BOMB_PHASE {
        PLANT_BOMB,
        BOMB_NOTICE,
        BOMB_SIGNAL_BEEP,
        EXPLODED
    }
}
