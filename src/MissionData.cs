/*
 * Plain mutable record of one mission row, where every property wraps a private field with no
 * validation, so unset strings stay null and unset numbers stay 0.
 */
using UnityEngine;

public class MissionData 
{
	private int no;

	public int NO
	{
		get {return this.no;}
		set {this.no = value;}
	}

	private string name;

	public string NAME
	{
		get {return this.name;}
		set {this.name = value;}
	}

	/// <summary>
	/// Stored exactly as given, with no range enforced.
	/// </summary>
	private int goal;

	public int GOAL
	{
		get {return this.goal;}
		set {this.goal = value;}
	}

	private string type;

	public string TYPE
	{
		get {return this.type;}
		set {this.type = value;}
	}
		
	private string r_type;

	public string R_TYPE
	{
		get {return this.r_type;}
		set {this.r_type = value;}
	}
		
	private int r_cnt;

	public int R_CNT
	{
		get {return this.r_cnt;}
		set {this.r_cnt = value;}
	}
		
}
