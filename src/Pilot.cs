/*
 * ScriptableObject asset for one pilot: identity and bio texts, portrait and meshes, alive state,
 * experience points, ship choice, target preferences, dialogue Jumpers and a maximum independent
 * range. Data is exposed mainly through read-only properties, with a few methods that change XP
 * and alive state.
 */
using Fleece;
using UnityEngine;

[CreateAssetMenu(fileName = "PilotData", menuName = "GameData/PilotData", order = 3)]
public class Pilot : ScriptableObject
{

    [SerializeField]
    int id;

    [SerializeField]
    string callsign;

    /// <summary>
    /// Name returns this field; declaring it hides the inherited Object.name, so it is separate
    /// from the asset's own name.
    /// </summary>
    [SerializeField]
    string name;

    [SerializeField]
    string bio;

    [SerializeField]
    string deadBio;

    [SerializeField]
    int age = 26;

    [SerializeField]
    bool alive = true;

    [SerializeField]
    int xp;

    public Mesh NameMesh;

    public Mesh Icon;

    [SerializeField]
    Sprite portrait;

    [SerializeField]
    TargetType[] targetTypePreference;

    /// <summary>
    /// The 0–6 range is enforced only by the inspector slider.
    /// </summary>
    [SerializeField]
    [Range(0, 6)]
    int shipChoice;

    //dialog
    public Jumper jAssist;
    public Jumper jPlayerHit;
    public Jumper jPlayerLowHealth;
    public Jumper jPlayerKillEnemy;
    public Jumper jPlayerKilled;
    public Jumper jInDanger;
    public Jumper jKilled;
    public Jumper jKilledAce;

    [SerializeField]
    float maxIndependentRange = 5000;

    public int ID { get { return id; } }

    public Sprite Portrait { get { return portrait; } }
    public string Callsign { get { return callsign; } }
    public string Name { get { return name; } }
    public string Bio { get { return bio; } }
    public string DeadBio { get { return deadBio; } }
    public int Age { get { return age; } }
    public bool Alive { get { return alive; } }
    public int XP { get { return xp; } }

    public float MaxIndependentRange { get { return maxIndependentRange; } }

    public int ShipChoice { get { return shipChoice; } }

    public TargetType[] TargetPreferences { get {  return targetTypePreference; } }

    /// <summary>
    /// SetXP replaces the total while LevelUp adds to it: from 100, SetXP(50) gives 50 and
    /// LevelUp(50) gives 150.
    /// </summary>
    public void SetXP(int xp)
    {
        this.xp = xp;
    }

    public void SetAlive()
    {
        alive = true;
    }

    public void Kill()
    {
        alive = false;
    }

    public void LevelUp(int xp)
    {
        this.xp += xp;
    }
}
