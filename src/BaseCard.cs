/*
 * Holds a card's index, image number and key flag, all set together by the constructor.
 */
using UnityEngine;

[System.Serializable]
public class BaseCard : MonoBehaviour
{
	public BaseCard( int index, int image, bool key )
	{
		this.index = index;
		this.image = image;
		this.key = key;
	}
	
	public int index{
		get; set;
	}
	
	public int image{
		get; set;
	}
	
	public bool key{
		get; set;
	}
}
