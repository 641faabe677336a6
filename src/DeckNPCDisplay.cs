/*
 * Shows or hides this object once at Start, based on squadron survival. One check looks at a
 * single wingman's Alive flag and can also pick an alive or dead animation clip. The other makes
 * the object visible only when every squadron member is dead.
 */
using UnityEngine;

public class DeckNPCDisplay : MonoBehaviour
{
    /// <summary>
    /// Set to -1, or to any index outside the squadron array, to skip the single-wingman check.
    /// </summary>
    [SerializeField] private int wingmanToCheckFor = -1;
    [SerializeField] private bool conditionallyVisible = true;
    [SerializeField] private bool checkForAll;
    [SerializeField] private bool invertAllDead;
    [SerializeField] private bool conditionalAnimation;
    [SerializeField] private Animation anim;
    [SerializeField] private string aAlive;
    [SerializeField] private string aDead;
    // Start is called before the first frame update
    void Start()
    {
        if(wingmanToCheckFor > -1 && wingmanToCheckFor< GameMaster.Instance.Squadron.Length)
        {
            bool alive = GameMaster.Instance.Squadron[wingmanToCheckFor].Alive;
            if (conditionallyVisible)
                this.gameObject.SetActive(alive);
            // activeInHierarchy is read after the SetActive above. So when conditionallyVisible is
            // set and the wingman is dead, the object is already hidden and aDead never plays.
            if (gameObject.activeInHierarchy && conditionalAnimation)
                anim.Play(alive ? aAlive : aDead);
        }
        if(checkForAll)
        {
            bool allDead = true;
            for(int i =0; i< GameMaster.Instance.Squadron.Length; i++)
            {
                if(GameMaster.Instance.Squadron[i].Alive)
                {
                    allDead = false;
                    break;
                }
            }
            // This runs after the single-wingman check, so it decides visibility when both checks
            // are set. An empty squadron counts as all dead.
            this.gameObject.SetActive(allDead);
        }
    }

}
