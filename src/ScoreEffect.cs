/*
 * Moves a score label upward a little each frame, and after ScoreDelay seconds fades its alpha out
 * and destroys the object.
 */
using UnityEngine;
using System.Collections;

public class ScoreEffect : MonoBehaviour {

    public float ScoreDelay = 1f;

    void Start ()
    {
        StartCoroutine(DisplayScore());
    }
	
	void Update ()
    {
        Vector3 pos = transform.position;
        pos.y += 0.001f;
        transform.position = pos;
    }
    
    IEnumerator DisplayScore()
    {
        yield return new WaitForSeconds(ScoreDelay);

        var alpha = 1f;
        
        //Fade Animation
        while (alpha >= 0)
        {
            transform.GetComponent<UILabel>().color = new Vector4(1f, 1f, 1f, alpha);
            yield return new WaitForFixedUpdate();
            // Steps of 0.05 from alpha 1 give roughly twenty fixed updates before the fade ends.
            alpha -= 0.05f;
        }

        Destroy(gameObject);
    }
    
}
