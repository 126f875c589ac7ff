/*
 * Holds a soldier's class, stats, weapon IDs and per-weapon upgrade levels, plus a WeaponJson for
 * each of its two weapon slots. The weapon details come from a DataDecompactor, one slot per call,
 * and Clone gives a shallow copy.
 */
using UnityEngine;
using System;

public class ZombiePlayerSoldierData : ICloneable{
  /// <summary>
  /// Both weapon slots start non-null, so each can be passed straight to GetDataFromDecompactor.
  /// </summary>
  public ZombiePlayerSoldierData() {
    primaryWeaponJson = new WeaponJson();
    secondaryWeaponJson = new WeaponJson();
  }
  public SoldierClass soldierClass { get; set; }
  public string name { get; set; }
  public int maxHp { get; set; }
  public float critical { get; set; }
  public float aim { get; set; }
  public int hpRegen { get; set; }
  public float armor { get; set; }
  public int primaryWeaponID { get; set; }
  public WeaponJson primaryWeaponJson { get; set; }
  public int secondaryWeaponID { get; set; }
  public WeaponJson secondaryWeaponJson { get; set; }
  public int primaryWeaponDamageLevel { get; set; }
  public int primaryWeaponFireRateLevel { get; set; }
  public int primaryWeaponAccuracyLevel { get; set; }
  public int primaryWeaponAmmoLevel { get; set; }
  public int secondaryWeaponDamageLevel { get; set; }
  public int secondaryWeaponFireRateLevel { get; set; }
  public int secondaryWeaponAccuracyLevel { get; set; }
  public int secondaryWeaponAmmoLevel { get; set; }

  /// <summary>
  /// Writes into the given weaponJson, not into this object, and reads eight values in a fixed
  /// order. The decompactor gets no field position, so the order of the calls and the argument of
  /// each call must stay as they are.
  /// </summary>
  public void GetDataFromDecompactor(DataDecompactor decompactor, WeaponJson weaponJson) {
    weaponJson.ID                 = decompactor.GetInt(5);
    weaponJson.RANK               = decompactor.GetInt(5);
    weaponJson.DAMAGE             = decompactor.GetInt(11);
    weaponJson.ACCURACY           = decompactor.GetFloat(8);
    weaponJson.RANGE              = decompactor.GetFloat(10);
    weaponJson.FIRE_RATE          = decompactor.GetFloat(10);
    weaponJson.AMMO_PER_CLIP      = decompactor.GetInt(11);
    weaponJson.NUMBER_AMMO_CLIP   = decompactor.GetInt(5);
  }

  #region ICloneable implementation
  /// <summary>
  /// MemberwiseClone copies references, so the clone shares both WeaponJson objects with the
  /// original.
  /// </summary>
  public object Clone () {
    return base.MemberwiseClone();
  }
  #endregion
}
