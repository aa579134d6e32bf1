/*
 * Opens a dialog: it sets GameManager's dialog flag and fills the title from a localized key built
 * from the object's name. It also pops the prefab up to 1.15 scale and then back to normal. Escape
 * or the close button clears the flag, turns a Profile hero dialog type back to Hero and destroys
 * the dialog.
 */
using UnityEngine;
using System.Collections;

public class UIScaleAnimation : MonoBehaviour
{
    public GameObject prefab;
    public UILabel titleLabel;

    void Awake()
    {
        Singleton<GameManager>.Instance.dialogOpened = true;

        if (titleLabel != null)
        {
            // A name such as "Shop(Clone)" gives the key "str_title_Shop"; a name without "("
            // makes IndexOf return -1, and Substring then throws.
            titleLabel.text = Singleton<LocalizationManager>.Instance.SetText("str_title_" + gameObject.name.Substring(0, gameObject.name.IndexOf("(")));
        }

        TweenScale startAct = TweenScale.Begin(prefab, 0.06f, new Vector3(1.15f, 1.15f, 1.15f));
        startAct.duration = 0.06f;
        startAct.delay = 0f;
        startAct.method = UITweener.Method.BounceIn;

        StartCoroutine(StopScale(prefab, 0.06f));
    }

    IEnumerator StopScale(GameObject go, float dt)
    {
        yield return new WaitForSeconds(dt);

        TweenScale scale2 = TweenScale.Begin(go, dt, Vector3.one);
        scale2.duration = dt;
        scale2.delay = dt;
        scale2.method = UITweener.Method.BounceOut;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            OnClickCloseButton();
        }
    }

    public void OnClickCloseButton()
    {
        if(Singleton<GameManager>.Instance.heroDialogType == GameManager.HeroDialogType.Profile)
            Singleton<GameManager>.Instance.heroDialogType = GameManager.HeroDialogType.Hero;
        Singleton<GameManager>.Instance.dialogOpened = false;
        Destroy(gameObject);
    }
}
