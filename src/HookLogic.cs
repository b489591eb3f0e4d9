/*
 * Fires a one-shot grab: when armed and an object named Player enters the trigger, it disarms
 * itself and asks StageMgr to grab the player at this transform.
 */
using UnityEngine;

public class HookLogic : MonoBehaviour {

    bool flagCanGrab;

    public bool FlagCanGrab
    {
        get { return flagCanGrab; }
        set { flagCanGrab = value; }
    }

    void OnTriggerEnter(Collider other)
    {
        if (flagCanGrab && other.name == "Player")
        {
            flagCanGrab = false;
            StageMgr.Me.GrabPlayer(transform);
            Debug.Log("------------------Player grabed.------------------");
        }
    }
}
