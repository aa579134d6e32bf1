/*
 * Plain mutable record of one monster row, where each property wraps a private field with no
 * validation, so unset strings read null and unset numbers read 0.
 */
using UnityEngine;

public class MonsterData 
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

	private string m_class;

	public string CLASS
	{
		get {return this.m_class;}
		set {this.m_class = value;}
	}

	private string m_type;

	public string MTYPE
	{
		get {return this.m_type;}
		set {this.m_type = value;}
	}
		
	/// <summary>
	/// ATYPE holds an int while CLASS and MTYPE hold strings, so these values cannot be compared
	/// directly.
	/// </summary>
	private int a_type;

	public int ATYPE
	{
		get {return this.a_type;}
		set {this.a_type = value;}
	}

	private int hp;

	public int HP
	{
		get {return this.hp;}
		set {this.hp = value;}
	}
		
	private int att;

	public int ATT
	{
		get {return this.att;}
		set {this.att = value;}
	}
		
	private int grade;

	public int GRADE
	{
		get {return this.grade;}
		set {this.grade = value;}
	}
		
}
