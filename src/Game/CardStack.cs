using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cards of one place on the table: the stock (dealer), a foundation (lock_N) or a column
/// (deck_N). Position 0 is the reachable top of the stock and of a column; a foundation's top is
/// its last card. Every card that enters or leaves is announced to the CardStackView beside it.
/// </summary>
public class CardStack : MonoBehaviour
{
	List<BaseCard> cards = new List<BaseCard>();

	public event System.EventHandler<CardEventArgs> CardAdded;
	public event System.EventHandler<CardEventArgs> CardRemoved;

	void Awake()
	{
		// The view draws the cards, so it has to be listening before the first card arrives.
		if (GetComponent<CardStackView>() == null)
		{
			gameObject.AddComponent<CardStackView>();
		}
	}

	public int CardCount
	{
		get { return cards.Count; }
	}

	public bool HasCards
	{
		get { return cards.Count > 0; }
	}

	public IEnumerable<BaseCard> GetCards()
	{
		return cards;
	}

	public BaseCard GetIndexCards(int index)
	{
		return cards[index];
	}

	/// <summary>
	/// Takes the card at position 0.
	/// </summary>
	public BaseCard Pop()
	{
		BaseCard card = cards[0];
		cards.RemoveAt(0);
		if (CardRemoved != null)
		{
			CardRemoved(this, new CardEventArgs(card));
		}
		return card;
	}

	/// <summary>
	/// Takes the last card.
	/// </summary>
	public BaseCard LastPop()
	{
		BaseCard card = cards[cards.Count - 1];
		cards.RemoveAt(cards.Count - 1);
		if (CardRemoved != null)
		{
			CardRemoved(this, new CardEventArgs(card));
		}
		return card;
	}

	public void Push(BaseCard card)
	{
		cards.Add(card);
		if (CardAdded != null)
		{
			CardAdded(this, new CardEventArgs(card));
		}
	}

	public void FirstPush(BaseCard card)
	{
		cards.Insert(0, card);
		if (CardAdded != null)
		{
			CardAdded(this, new CardEventArgs(card));
		}
	}

	/// <summary>
	/// Empties the stack without announcing each card; CardStackView.Clear removes the objects.
	/// </summary>
	public void RemoveAll()
	{
		cards.Clear();
	}

	/// <summary>
	/// The value of the card at position 0, or -1 when empty.
	/// </summary>
	public int HandValue()
	{
		if (cards.Count == 0)
		{
			return -1;
		}
		return CardValue(cards[0]);
	}

	/// <summary>
	/// The value of the last card (a foundation's top), or -1 when empty.
	/// </summary>
	public int LockValue()
	{
		if (cards.Count == 0)
		{
			return -1;
		}
		return CardValue(cards[cards.Count - 1]);
	}

	/// <summary>
	/// True when the card at position 0 is a key card.
	/// </summary>
	public bool KeyValue()
	{
		return cards.Count > 0 && cards[0].key;
	}

	/// <summary>
	/// The number CardUtility and CardModel read: the face 0-53, plus 54 for a key card.
	/// </summary>
	public static int CardValue(BaseCard card)
	{
		return card.image + (card.key ? 54 : 0);
	}

	/// <summary>
	/// Fills the stock for the selected stage: m_nCardTotal normal cards and m_nJokerTotal jokers,
	/// m_nKeyTotal of them keys, shuffled, in pop order. Ids and faces are those that
	/// DataManager.MakeCardData gives: an id below m_nCardTotal has face id % 52, a higher one is a
	/// joker, 52 or 53 by parity. A lesson gets its fixed deal instead.
	/// </summary>
	public void CreateDeck()
	{
		// The deal a lesson's script expects: line m_nTutotialIndex of the lesson deals, in the form
		// DataManager's layout reader reads (card ids in pop order, then the key positions).
		if (GameDataManager.instance.m_bTutorialStart)
		{
			TextAsset deals = Resources.Load<TextAsset>("Lessons/CardSettingDataTable_Lesson");
			string[] lines = deals.text.Replace("\r\n", "\n").Split('\n');
			CardDataManager.instance._dealer.Clear();
			DataManager.GetClass().MakeCardData(lines[GameDataManager.instance.m_nTutotialIndex].Split('|'));
			foreach (BaseCard card in CardDataManager.instance._dealer)
			{
				Push(card);
			}
			return;
		}

		int cardTotal = GameDataManager.instance.m_nCardTotal;
		int total = cardTotal + GameDataManager.instance.m_nJokerTotal;
		List<BaseCard> deck = new List<BaseCard>();

		for (int i = 0; i < total; i++)
		{
			if (i < cardTotal)
			{
				deck.Add(new BaseCard(i, i % 52, false));
			}
			else
			{
				deck.Add(new BaseCard(i, 52 + i % 2, false));
			}
		}

		for (int i = total - 1; i > 0; i--)
		{
			int j = Util.GetRand(0, i);
			BaseCard temp = deck[i];
			deck[i] = deck[j];
			deck[j] = temp;
		}

		int keyCount = 0;
		while (keyCount < GameDataManager.instance.m_nKeyTotal && keyCount < total)
		{
			BaseCard card = deck[Util.GetRand(0, total - 1)];
			if (!card.key)
			{
				card.key = true;
				keyCount++;
			}
		}

		for (int i = 0; i < total; i++)
		{
			Push(deck[i]);
		}
	}
}
