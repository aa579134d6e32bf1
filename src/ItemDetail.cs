/*
 * Declares empty Start and Update hooks and does nothing else.
 */
using UnityEngine;

public class ItemDetail : MonoBehaviour 
{
	void Start () 
	{
	
	}

	void Update () 
	{
	
	}
}
