/*
 * Plain mutable record of one event; unset numbers read 0 and TYPE reads null.
 */
using UnityEngine;

public class EventData 
{
	private int no;

	public int NO
	{
		get {return this.no;}
		set {this.no = value;}
	}

	private string type;

	public string TYPE
	{
		get {return this.type;}
		set {this.type = value;}
	}
		
	private int cnt;

	public int CNT
	{
		get {return this.cnt;}
		set {this.cnt = value;}
	}
		
}
