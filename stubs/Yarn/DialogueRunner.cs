// Stand-in for Yarn for Unity's DialogueRunner component; the game's runner uses none of its members.
using UnityEngine;

namespace Yarn.Unity
{
    public class DialogueRunner : MonoBehaviour
    {
    }
}
