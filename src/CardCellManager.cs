/*
 * Clicking this object converts its name to an integer through GameManager and sends it to
 * GameSceneManager as the card number.
 */
using UnityEngine;

public class CardCellManager : MonoBehaviour
{
    void OnClick()
    {
        GameSceneManager gameSceneManager = FindObjectOfType<GameSceneManager>();
        if(gameSceneManager != null)
        {
            int num = Singleton<GameManager>.Instance.StringToInteger(gameObject.name);
            gameSceneManager.SetCardNo(num);            
        }
    }
}
