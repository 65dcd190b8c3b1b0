/*
 * Plain holder for one shop entry's fields; the constructor sets nothing.
 */
using UnityEngine;

public class ShopData {

    public int sortNo;
    public int index;
	public int product;
	public int percent;
	public int tag;
	public bool ad;
	public string icon;
	public string googleCode;
    public string name;

	public ShopData()
	{
	
	}
}
