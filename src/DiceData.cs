/*
 * Holds one row of dice values as mutable properties, each over a private field with no checks, so
 * an unset number reads 0 and an unset NAME reads null.
 */
using UnityEngine;

public class DiceData 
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

	private int price;

	public int PRICE
	{
		get {return this.price;}
		set {this.price = value;}
	}

	private int rate;

	public int RATE
	{
		get {return this.rate;}
		set {this.rate = value;}
	}

	private int tax;

	public int TAX
	{
		get {return this.tax;}
		set {this.tax = value;}
	}
	private int earth;

	public int EARTH
	{
		get {return this.earth;}
		set {this.earth = value;}
	}
	private int pay;

	public int PAY
	{
		get {return this.pay;}
		set {this.pay = value;}
	}
}
