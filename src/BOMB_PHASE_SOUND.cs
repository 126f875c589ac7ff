// Bomb sound phases: SoundData.BOMB_PHASE of the first commit, under the name its callers use.
global using BOMB_PHASE_SOUND = SoundData.BOMB_PHASE;
