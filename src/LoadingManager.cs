/*
 * Turns the assigned sprite about its up axis at one degree per second.
 */
using UnityEngine;

public class LoadingManager : MonoBehaviour
{
    public UISprite sprite;
    private void Start()
    {

    }

    void Update ()
    {
        sprite.transform.Rotate(Vector3.up * Time.deltaTime);
    }
}
