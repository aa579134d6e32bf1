/*
 * Holds one fighter's animation state and movement, switching animations through AnimationManager
 * with the previous and new ANI_STATE before updating playerState. Fight starts a round: type 1
 * runs forward while stop stays true, and types 2 and 3 attack at once. Winner, target and type
 * are public fields also read by PlayerManager.
 */
using UnityEngine;
using System.Collections;

public class StateManager : MonoBehaviour
{
    public int type;
    public string Winner = string.Empty;
    public float moveSpeed = 10f;
    public GameObject target;
    public bool stop;

    public GameObject TestAlpha;
    public GameObject FightScene;

    public ANI_STATE playerState;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Raises the sprite's alpha from 0 by 0.01 each frame until it passes 1, so the fade takes
    /// roughly a hundred frames whatever the frame rate.
    /// </summary>
    IEnumerator FadeIn()
    {
        float f = 0f;
        while (f <= 1f)
        {
            Color c = new Vector4(1f, 1f, 1f, f);
            TestAlpha.transform.GetComponent<UISprite>().color = c;
            yield return 0;
            f += 0.01f;
        }
    }

    public void Fight()
    {
        // stop must be true before Run so each Move step reschedules itself; a trigger contact
        // clears it to end the motion.
        stop = true;

        switch (type)
        {
            case 1:
                Run();
                break;
            case 2:
                FirstAttack();
                break;
            case 3:
                FirstAttack();
                break;
        }
    }

    public void Run()
    {
        Debug.Log("달려라");
        Singleton<AnimationManager>.Instance.SetAni(playerState, ANI_STATE.Run, gameObject.transform.GetComponentInChildren<Animator>());
        playerState = ANI_STATE.Run;
        StartCoroutine(Move());
    }

    /// <summary>
    /// Each step waits 0.02 seconds, moves forward by moveSpeed times the frame's deltaTime, and
    /// starts a fresh Move while stop is true, forming a chain of coroutines.
    /// </summary>
    IEnumerator Move()
    {
        yield return  new WaitForSeconds(0.02f);
        
        StopCoroutine(Move());

        transform.Translate(Vector3.forward * moveSpeed * Time.deltaTime);

        if (stop == true)
        {
            StartCoroutine(Move());
        }
    }

    public void FirstAttack()
    {
        Singleton<AnimationManager>.Instance.SetAni(playerState, ANI_STATE.Atk1, gameObject.transform.GetComponentInChildren<Animator>());
        playerState = ANI_STATE.Atk1;
    }

    public void SecondAttack()
    {
        // When Winner is E, the second attack is replaced by the damage reaction.
        if (Winner == "E")
        {
            Dmg();
            return;
        }
        Singleton<AnimationManager>.Instance.SetAni(playerState, ANI_STATE.Atk2, gameObject.transform.GetComponentInChildren<Animator>());
        playerState = ANI_STATE.Atk2;
    }

    public void Idle()
    {
        Singleton<AnimationManager>.Instance.SetAni(playerState, ANI_STATE.Idle, gameObject.transform.GetComponentInChildren<Animator>());
        playerState = ANI_STATE.Idle;
    }

    public void Die()
    {
        Singleton<AnimationManager>.Instance.SetAni(playerState, ANI_STATE.Die1, gameObject.transform.GetComponentInChildren<Animator>());
        playerState = ANI_STATE.Die1;
        Debug.Log("죽음을 마지하다");
    }

    public void Dmg()
    {
        // Dead fighters ignore damage so the death animation is not overridden.
        if (playerState == ANI_STATE.Die1 || playerState == ANI_STATE.Die2)
            return;
        Singleton<AnimationManager>.Instance.SetAni(playerState, ANI_STATE.Dmg, gameObject.transform.GetComponentInChildren<Animator>());
        playerState = ANI_STATE.Dmg;
    }

    public void FightSceneMove()
    {
        Debug.Log("181818181818");
        FightScene.GetComponent<FightSceneManager>().JudgmentUI();
    }
}
