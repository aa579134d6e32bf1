/*
 * Reacts to combat events for a fighter from a child object, reading and driving the StateManager
 * on its parent. Start caches that state, target and type; touching a Monster-tagged collider
 * halts the parent's run and picks the first attack by type. Later steps choose follow-up
 * animations from the parent's Winner string.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    ANI_STATE nowState;
    GameObject target;
    int type;

    bool fightEnd = false;

    void Start()
    {
        // GetComponentInChildren also checks the parent object itself, so this reaches the
        // parent's StateManager; the values are copied once and not refreshed.
        nowState = transform.parent.GetComponentInChildren<StateManager>().playerState;
        target = transform.parent.GetComponentInChildren<StateManager>().target;
        type = transform.parent.GetComponentInChildren<StateManager>().type;
    }

    void OnTriggerEnter(Collider _col)
    {
        GameObject g_player = transform.parent.gameObject;
        if (_col.tag == "Monster")
        {
            Debug.Log("TriggerOK");
            // Clearing stop makes the parent's pending Move coroutine end without scheduling
            // another step, so the fighter halts at the contact point.
            g_player.GetComponent<StateManager>().stop = false;

            StopCoroutine ("Move");
            // Type 1 attacks on contact unconditionally; types 2 and 3 switch to the second attack
            // only while the parent is still in the Run state.
            switch (type)
            {
                case 1:
                    g_player.GetComponent<StateManager>().FirstAttack();
                    break;
                case 2:
                    if (g_player.GetComponent<StateManager>().playerState == ANI_STATE.Run)
                    {
                        g_player.GetComponent<StateManager>().SecondAttack();
                        Debug.Log("in..............");
                    }
                    break;
                case 3:
                    if (g_player.GetComponent<StateManager>().playerState == ANI_STATE.Run)
                    {
                        g_player.GetComponent<StateManager>().SecondAttack();
                        Debug.Log("in..............");
                    }
                    break;
            }
        }

    }



    void NextAttack(int i)
    {
        string s_Winner = transform.parent.GetComponent<StateManager>().Winner;

        nowState = transform.parent.GetComponentInChildren<StateManager>().playerState;
        // Type 1 chains to the second attack when Winner is M or D and takes damage otherwise;
        // type 2 chains only against a target of type 1 or 3 and runs again otherwise; type 3
        // always chains.
        switch (type)
        {
            case 1:
                if (s_Winner == "M" || s_Winner == "D")
                {
                    transform.parent.GetComponent<StateManager>().SecondAttack();
                }
                else
                {
                    transform.parent.GetComponent<StateManager>().Dmg();
                }
                break;
            case 2:
                if (target.GetComponentInChildren<StateManager> ().type == 1 || target.GetComponentInChildren<StateManager> ().type == 3)
                {
                    transform.parent.GetComponent<StateManager>().SecondAttack();
                }
                else
                {
                    transform.parent.GetComponent<StateManager>().Run();
                }
            break;
            case 3:
            transform.parent.GetComponent<StateManager>().SecondAttack();
            break;
        }

    }

    void Finish()
    {
        string s_Winner = transform.parent.GetComponent<StateManager>().Winner;

        // Only Winner M has an effect here: the fighter referenced by the parent's target is told
        // to die.
        switch (s_Winner)
        {
            case "M":
                transform.parent.GetComponent<StateManager>().target.GetComponent<StateManager>().Die();
                break;
            case "D":
                break;
        }

    }

    void ResetAni()
    {
        // Skips the return to Idle once either death state is reached, so a dead fighter keeps its
        // death pose.
        if(transform.parent.GetComponent<StateManager>().playerState != ANI_STATE.Die1 && transform.parent.GetComponent<StateManager>().playerState != ANI_STATE.Die2)
            transform.parent.GetComponent<StateManager>().Idle();
    }

    void FightEnd()
    {
        if (transform.parent.name == "Attacker")
        {
            transform.parent.GetComponent<StateManager>().FightSceneMove();
        }
    }

}
