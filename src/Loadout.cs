/*
 * Serializable data for ship loadouts: each LoadoutItem holds a weapon ID, name, ammo count and
 * unlocked flag, and a Loadout holds an array of them.
 */
using UnityEngine;
[System.Serializable]
public class LoadoutItem {
    [SerializeField]
    private int weaponID;
    [SerializeField]
    private string weaponName;
    [SerializeField]
    private int ammo;
    [SerializeField]
    private bool unlocked = true;
    public int WeaponID { get { return weaponID; } }
    public string WeaponName { get { return weaponName; } }
    public int Ammo { get { return ammo; } }
    public bool Unlocked { get { return unlocked; } }
    /// <summary>
    /// True locks the weapon, false unlocks it.
    /// </summary>
    public void SetLocked(bool b) => unlocked = !b;
}
[System.Serializable]
public class Loadout {
    [SerializeField]
    private LoadoutItem[] weapons;
    public LoadoutItem[] Weapons { get { return weapons; } }
}
