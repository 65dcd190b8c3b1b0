/*
 * Plain data holder for one card layout: chapter, stage and card counts, seven tableau fields and
 * a deck array, with no behaviour.
 */
using UnityEngine;

public class CardData {

	public int sortNo;

	public int chapter;
	public int stage;
	public int card;
	public int joker;
	public int key;
	public int    tableauMax;
	public int tableau1;
	public int tableau2;
	public int tableau3;
	public int tableau4;
	public int tableau5;
	public int tableau6;
	public int tableau7;
	public int[] deck;

	public CardData()
	{
	}
}
