/*
 * MonoBehaviour with no members or behaviour.
 */
using UnityEngine;

public class FleeceJumper : MonoBehaviour
{
}
