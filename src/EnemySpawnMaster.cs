/*
 * Holds a Pooler and two empty handlers that match EnemyRequester's single-unit and formation
 * request signatures.
 */
using UnityEngine;

public class EnemySpawnMaster : MonoBehaviour
{
    private Pooler pools;

    private void enemyRequested(PooledType p, Vector3 pos, Quaternion rot)
    {
    }

    private void enemGroupRequested(EnemyFormation e, Vector3 pos, Quaternion rot)
    {
    }
}
