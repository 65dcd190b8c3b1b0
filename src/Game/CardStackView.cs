using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws the cards of the CardStack beside it. A card object is made under the stack when its card
/// enters, next to the card it joins, and destroyed when the card leaves. A column fans its cards
/// out by cardOffset; a foundation shows its cards face up.
/// </summary>
public class CardStackView : MonoBehaviour
{
	const string CARD_PREFAB_PATH = "Prefabs/GameScene/Card";

	public float cardOffset;
	public bool faceUp;

	CardStack deck;
	Dictionary<int, CardView> fetchedCards = new Dictionary<int, CardView>();
	// Sorting order of the first card in an empty stack, and the step to each card added after the
	// last one: the stock and a column draw position 0 on top, a foundation its last card.
	int sortingOrder;
	int sortingStep;

	void Awake()
	{
		deck = GetComponent<CardStack>();
		deck.CardAdded += deck_CardAdded;
		deck.CardRemoved += deck_CardRemoved;

		// The scene's settings for each kind of stack. The orders are the ones GameManager's undo
		// gives a card returned to an empty stock (151) or column (163).
		if (name.StartsWith("deck_"))
		{
			cardOffset = 0.04f;
			sortingOrder = 163;
			sortingStep = -1;
		}
		else if (name.StartsWith("lock_"))
		{
			faceUp = true;
			sortingOrder = 1;
			sortingStep = 1;
		}
		else
		{
			sortingOrder = 151;
			sortingStep = -1;
		}
	}

	public GameObject CardObject(int index)
	{
		return fetchedCards[index].Card;
	}

	public void Toggle(int cardIndex, bool isFaceUp)
	{
		CardView view = fetchedCards[cardIndex];
		view.IsFaceUp = isFaceUp;
		view.Card.GetComponent<CardModel>().ToggleFace(isFaceUp);
	}

	/// <summary>
	/// Destroys the card objects and empties the stack. Other children, such as a foundation's
	/// "card" placeholder, stay.
	/// </summary>
	public void Clear()
	{
		foreach (CardView view in fetchedCards.Values)
		{
			Destroy(view.Card);
		}
		fetchedCards.Clear();
		deck.RemoveAll();
	}

	void deck_CardAdded(object sender, CardEventArgs e)
	{
		float y = 0f;
		int order = sortingOrder;

		// A card put back at position 0 goes in front of the first card; any other goes after the
		// last one.
		if (deck.CardCount > 1)
		{
			bool first = deck.GetIndexCards(0) == e.Card;
			BaseCard neighbour = first ? deck.GetIndexCards(1) : deck.GetIndexCards(deck.CardCount - 2);
			GameObject neighbourObj = fetchedCards[neighbour.index].Card;
			int neighbourOrder = neighbourObj.GetComponent<SpriteRenderer>().sortingOrder;

			if (first)
			{
				y = neighbourObj.transform.localPosition.y - cardOffset;
				order = neighbourOrder - sortingStep;
			}
			else
			{
				y = neighbourObj.transform.localPosition.y + cardOffset;
				order = neighbourOrder + sortingStep;
			}
		}

		GameObject obj = Instantiate(Resources.Load(CARD_PREFAB_PATH)) as GameObject;
		obj.transform.parent = transform;
		obj.transform.localPosition = new Vector3(0f, y, 0f);
		SetSortingOrder(obj, order);

		CardModel model = obj.GetComponent<CardModel>();
		model.cardIndex = CardStack.CardValue(e.Card);
		model.ToggleFace(faceUp);

		CardView view = new CardView(obj);
		view.IsFaceUp = faceUp;
		fetchedCards[e.Card.index] = view;
	}

	void deck_CardRemoved(object sender, CardEventArgs e)
	{
		Destroy(fetchedCards[e.Card.index].Card);
		fetchedCards.Remove(e.Card.index);
	}

	/// <summary>
	/// Same layering as GameManager.CardSpriteSortingorder: both symbols one above the face.
	/// </summary>
	void SetSortingOrder(GameObject obj, int order)
	{
		obj.GetComponent<SpriteRenderer>().sortingOrder = order;
		obj.transform.FindChild("symbol_1").GetComponent<SpriteRenderer>().sortingOrder = order + 1;
		obj.transform.FindChild("symbol_2").GetComponent<SpriteRenderer>().sortingOrder = order + 1;
		obj.transform.FindChild("key").GetComponent<SpriteRenderer>().sortingOrder = order;
		obj.transform.FindChild("number").GetComponent<SpriteRenderer>().sortingOrder = order;
	}
}
