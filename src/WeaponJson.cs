// A weapon of the game data (id, name, rank, required level, stats, silver and gold prices):
// com.miralio.strikeforce.Gun of the first commit, under the name its callers use.
global using WeaponJson = com.miralio.strikeforce.Gun;
