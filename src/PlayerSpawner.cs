/*
 * Spawns the player ships, their UI cameras and AI wingmen when the scene starts. Start finds the
 * GameMaster, then spawn creates player one, player two in co-op, and either every living squadron
 * member on the last level or only the current wingman. Each player ship gets its id, weapon
 * layer, loadout and stats from GameMaster's current selections. It is stored in
 * GameMaster.Instance.players and handed to a new PlayerUICam before Spawned is raised. Wingmen
 * patrol around player one, so players are spawned first.
 */
using Kino;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PlayerSpawner : MonoBehaviour {

    public GameMaster gm;

    public delegate void Spawner(PlayerFlyer p);

    public static event Spawner Spawned;

    public GameObject playerPrefab;
    public GameObject wingmanPrefab;
    public GameObject uiPrefab;

    public Transform[] spawnPoints;
    Transform player1;

    PlayerUICam p1cam;
    PlayerUICam p2cam;

    public void SpawnPlayer(bool playerOne) {
        // Index 0 for player one and 1 for player two, used to pick the spawn point, ship, loadout
        // and players slot.
        int i = playerOne ? 0 : 1;

        // Fallback placement: player one at the spawner, player two 30 units right and 30 back, so
        // when facing +z it lands at offset (+30, 0, -30).
        Vector3 position = transform.position + (transform.right - transform.forward) * 30 * i;
        Quaternion rotation = transform.rotation;

        GameObject ship = null;
        if (spawnPoints != null) {
            if (spawnPoints.Length > 0) {
                // When any spawn points are set, index i is used, so co-op needs at least two.
                ship = Instantiate(playerPrefab, spawnPoints[i].transform.position, spawnPoints[i].transform.rotation);
            }
            else {
                ship = Instantiate(playerPrefab, position, rotation);
            }
        }
        else {
            ship = Instantiate(playerPrefab, position, rotation);
        }

        
        ship.layer = playerOne ? 17 : 18;
        if (playerOne) {
            player1 = ship.transform;
        }
        PlayerFlyer p = ship.GetComponent<PlayerFlyer>();

        p.PlayerID = i;
        p.SetWeaponLayer(playerOne ? 10 : 11);

        // UI rigs are spaced 50 units apart on x and y per player.
        GameObject cam = Instantiate(uiPrefab, new Vector3(i * 50, i * 50, 0), Quaternion.identity);
        PlayerUICam puic = cam.GetComponent<PlayerUICam>();



        if (i == 0) {
            p1cam = puic;
        }

        if (i == 1) {
            p2cam = puic;
        }
        

        p.ApplyLoadout(gm.Ships[gm.CurrentShips[i]].Loadouts[gm.CurrentLoadouts[i]]);
        p.ApplyStats(gm.Ships[gm.CurrentShips[i]]);

        GameMaster.Instance.players[i] = p;


        if (!gm) {
            puic.SetPlayer(p);
        }
        else {
            puic.SetPlayer(p, gm.coop);
        }
        Spawned?.Invoke(p);
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.position, 30);
    }

    /// <summary>
    /// Skips dead pilots. Wingmen sit behind the spawner, rotated 30 degrees for even indexes and
    /// -30 for odd ones, and 15 units further back per index; i 1 is at -30 degrees and 30 units
    /// back.
    /// </summary>
    public void SpawnWingman(int i = 0, int placement = -1) {
        if (!gm.Squadron[i].Alive) {
            return;
        }


        Vector3 position = transform.position + Quaternion.AngleAxis(i % 2 == 0 ? 30 : -30, Vector3.up) * transform.forward * -15 * (i + 1);
        Quaternion rotation = transform.rotation;


        GameObject wingman = null;
        wingman = Instantiate(wingmanPrefab, position, rotation);

        wingman.layer = 19;

        PilotFlyer p = wingman.GetComponent<PilotFlyer>();
        p.SetPilot(gm.Squadron[i]);
        p.SetWingmanStats(gm.Squadron[i].MaxIndependentRange, gm.Squadron[i].TargetPreferences);
        // Wingman stats come from player two's selected ship, CurrentShips[1].
        p.SetStats(gm.Ships[gm.CurrentShips[1]], 1);
        p.SetAceStatus(true, "\""+gm.Squadron[i].Callsign+"\"");

        wingman.name = "ZODIAC " + (i + 2);

        p.SetPatrolDists(Vector3.one * 50);
        p.SetWeaponLayer(14);
        // player1 is set only by SpawnPlayer(true), so player one must be spawned before any
        // wingman.
        p.SetPatrolTarget(player1);

        if (p1cam) {
            p1cam.AddWingman(p, i, placement);
        }


    }

    private void spawn() {
        SpawnPlayer(true);

        if (gm.coop) {
            SpawnPlayer(false);
        }

        // On the last level every living squadron member is spawned; otherwise only
        // CurrentWingmanID, in UI slot 0.
        if (GameMaster.Instance.LastLevel ) {
            for(int i = 0; i < gm.Squadron.Length; i++) {
                if (gm.Squadron[i].Alive) {
                    SpawnWingman(i);
                }
            }
        }
        else {
            SpawnWingman(gm.CurrentWingmanID, 0);
        }
    }

    // Start is called before the first frame update
    void Start() {
        gm = FindObjectOfType<GameMaster>();
        spawn();
    }

}
