/*
 * Event arguments carrying one BaseCard, which is fixed once the arguments are built.
 */
using UnityEngine;

public class CardEventArgs : System.EventArgs {
	public CardEventArgs(BaseCard card)
	{
		Card = card;
	}


	public BaseCard Card{
		get;
		private set;
	}
}
