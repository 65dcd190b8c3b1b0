/*
 * Scores a five-slot hand into a poker rank. getResultText reads each CardStack's LockValue and
 * decodes it into suit and rank with the two decoding helpers. It then takes flush and straight
 * flags and per-rank counts from the other helpers and tests the rank ladder from straight flush
 * down. It also keeps a per-slot signature of the scoring cards in m_CheckPoker and the last rank
 * found in m_PokerAnswer. Because of that, a hand whose signature matches the previous scored call
 * returns NONE. One shared instance is reached through GetClass.
 */
using UnityEngine;
using Facebook.Unity;

public class CardUtility : MonoBehaviour {
	/// <summary>
	/// Set by Awake or by GetClass. GetClass creates a host object only when neither this field nor
	/// a scene search yields an instance.
	/// </summary>
	private static CardUtility s_Instance;
	
	/// <summary>
	/// Per-slot signature of the last scored hand. A slot holds its card's rank for a flush or
	/// straight, the matched rank for cards in the top groups, and the joker value for jokers;
	/// every other slot holds -1.
	/// </summary>
	int[] m_CheckPoker;
	/// <summary>
	/// Rank found by the previous call, NONE or otherwise. A repeated signature is only suppressed
	/// when this is not NONE.
	/// </summary>
	GLConst.E_POKER_ANSWER m_PokerAnswer;
	/// <summary>
	/// Rank found by the current call, before any repeat suppression.
	/// </summary>
	GLConst.E_POKER_ANSWER m_PokerResult;
	
	void Awake()
	{
		s_Instance = this;
	}
	
	void OnEnable()
	{
		// All slots start at -1 so the first scored hand always differs from the stored signature.
		// Filled as the component is added, so GetClass's new instance can score at once.
		m_CheckPoker = new int[5];
		
		for (int i = 0; i < 5; ++i)
		{
			m_CheckPoker[i] = -1;
		}
	}
	
	public static CardUtility GetClass() {
		if (s_Instance == null ) {
			s_Instance = FindObjectOfType(typeof(CardUtility)) as CardUtility;
		}
		if (s_Instance == null) {
			GameObject obj = new GameObject("CardUtility");
			s_Instance = obj.AddComponent(typeof(CardUtility)) as CardUtility;
		}
		return s_Instance;
	}
	
	/// <summary>
	/// Expects five CardStacks; empty slots hold -1 and decode to NONE. Returns the detected rank,
	/// or NONE when the scoring signature equals the previous call's and that call found a rank.
	/// </summary>
	public GLConst.E_POKER_ANSWER getResultText(CardStack[] lockSlot)
	{
		GLConst.E_CARD_TYPE[] eCardType = new GLConst.E_CARD_TYPE[5];
		GLConst.E_CARD_TEXT[] eCardText = new GLConst.E_CARD_TEXT[5];
		
		int[] checkPokerPower = new int[5];
		
		int nJokerCount = 0;
		
		bool isAllSameType = false;
		bool isAllOrderText = false;
		bool isDuplicate = false;
		
		int[] textCount = new int[13];
		
		GLConst.E_CARD_TEXT maxSameTextCountTop1 = GLConst.E_CARD_TEXT.NONE, maxSameTextCountTop2 = GLConst.E_CARD_TEXT.NONE;
		
		int maxSameTextCountTop1value = -1, maxSameTextCountTop2value = -1;
		
		int[] cardValue = new int[5];
		
		for(int i = 0; i < 5; ++i)
		{
			cardValue[i] = lockSlot[i].LockValue();
			
			eCardType[i] = getCardValueToCardType(cardValue[i]);
			eCardText[i] = (GLConst.E_CARD_TEXT)getCardValueToCardText(cardValue[i]);
			
		}
		
		for(int i = 0; i < 13; i++)
		{
			textCount[i] = 0;
		}
		
		
		// nJokerCount stays 0 through the whole method, so every count threshold below compares
		// the real same-rank counts alone.
		nJokerCount = 0;
		
		//--- 같은 카드 종류 ---
		isAllSameType = getIsAllSameType(lockSlot);
		
		//--- 같은 카드 Text ---
		isAllOrderText = getIsAllOrderText(lockSlot, nJokerCount);
	
		//--- 중복이 있는 Pair 점수	---
		//--- 중복된 Text의 수 ---
		
		for (GLConst.E_CARD_TEXT i = GLConst.E_CARD_TEXT.A; i <= GLConst.E_CARD_TEXT.K; i++)
		{
			// textCount is indexed by rank minus one.
			textCount[(int)i - 1] = getTextCount(lockSlot, i);
		}
		
		// Ranks are visited A first, then K down to 2 (index = rank - 1). With the strict
		// comparison below, the first rank to reach a count wins ties, so ties favour A and then
		// higher ranks; e.g. pairs of 5 and 9 give top1 = 9 and top2 = 5.
		int[] checkOrder = new int[13];
		checkOrder[0] = 0;
		checkOrder[1] = 12;
		checkOrder[2] = 11;
		checkOrder[3] = 10;
		checkOrder[4] = 9;
		checkOrder[5] = 8;
		checkOrder[6] = 7;
		checkOrder[7] = 6;
		checkOrder[8] = 5;
		checkOrder[9] = 4;
		checkOrder[10] = 3;
		checkOrder[11] = 2;
		checkOrder[12] = 1;
		
		for (int i = 0; i < 13; i++)
		{
			if (maxSameTextCountTop1value == -1)
			{
				maxSameTextCountTop1value = textCount[checkOrder[i]];
				maxSameTextCountTop1 = (GLConst.E_CARD_TEXT)checkOrder[i] + 1;
			}
			else
			{
				if (maxSameTextCountTop1value < textCount[checkOrder[i]])
				{
					maxSameTextCountTop1value = textCount[checkOrder[i]];
					maxSameTextCountTop1 = (GLConst.E_CARD_TEXT)checkOrder[i] + 1;
				}
			}
		}
		
		// Finds the second-highest count while skipping the top1 rank. Without a second match it
		// settles on a count of 1 or 0; e.g. for 7,7,7,2,9 the 9 is met before the 2, so top2 = 9
		// with value 1.
		for (int i = 0; i < 13; i++)
		{
			if (checkOrder[i] == (int)maxSameTextCountTop1 - 1) continue;
			
			if (maxSameTextCountTop2value == -1)
			{
				maxSameTextCountTop2value = textCount[checkOrder[i]];
				maxSameTextCountTop2 = (GLConst.E_CARD_TEXT)checkOrder[i] + 1;
			}
			else 
			{
				if (maxSameTextCountTop2value < textCount[checkOrder[i]])
				{
					maxSameTextCountTop2value = textCount[checkOrder[i]];
					maxSameTextCountTop2 = (GLConst.E_CARD_TEXT)checkOrder[i] + 1;
				}
			}
		}
		
		GLConst.E_POKER_ANSWER pokerResult;
		
		// A straight flush becomes royal only when the nested loops find distinct slots holding A,
		// 10, J, Q and K. The flags mark slots already in use and are cleared on the way back out.
		if (isAllSameType && isAllOrderText)
		{
			pokerResult = GLConst.E_POKER_ANSWER.STRAIGHT_FLUSH;
			
			bool[] checkPokerText = { false, false, false, false, false };
			
			for (int i = 0; i < 5; i++)
			{
				if (checkPokerText[i] != false) continue;
				
				if (eCardText[i] == GLConst.E_CARD_TEXT.A)
				{
					checkPokerText[i] = true;
					
					for (int j = 0; j < 5; j++)
					{
						if (checkPokerText[j] != false) continue;
						if (eCardText[j] == GLConst.E_CARD_TEXT.TEN)
						{
							checkPokerText[j] = true;
							for (int k = 0; k < 5; k++)
							{
								if (checkPokerText[k] != false) continue;
								if (eCardText[k] == GLConst.E_CARD_TEXT.J)
								{
									checkPokerText[k] = true;
									for (int t = 0; t < 5; t++)
									{
										if (checkPokerText[t] != false) continue;
										if (eCardText[t] == GLConst.E_CARD_TEXT.Q)
										{
											checkPokerText[t] = true;
											for (int p = 0; p < 5; p++)
											{
												if (checkPokerText[p] != false) continue;
												if (eCardText[p] == GLConst.E_CARD_TEXT.K)
												{
													checkPokerText[p] = true;
													pokerResult = GLConst.E_POKER_ANSWER.ROYAL_STRAIGHT_FLUSH;
													checkPokerText[p] = false;
												}
											}
											checkPokerText[t] = false;
										}
									}
									checkPokerText[k] = false;
								}
							}
							checkPokerText[j] = false;
						}
					}
					checkPokerText[i] = false;
				}
			}
		}
		else if (nJokerCount + maxSameTextCountTop1value >= 4)
		{
			pokerResult = GLConst.E_POKER_ANSWER.FOUR_OF_A_KIND;
		}
		else if (getTwoTextCountResult(nJokerCount, 3, 2, maxSameTextCountTop1value, maxSameTextCountTop2value))
		{
			pokerResult = GLConst.E_POKER_ANSWER.FULL_HOUSE;
		}
		else if (isAllSameType)
		{
			pokerResult = GLConst.E_POKER_ANSWER.FLUSH;
		}
		else if (isAllOrderText)
		{
			pokerResult = GLConst.E_POKER_ANSWER.STRAIGHT;
		}
		else if (nJokerCount + maxSameTextCountTop1value >= 3)
		{
			pokerResult = GLConst.E_POKER_ANSWER.THREE_OF_A_KIND;
		}
		else if (getTwoTextCountResult(nJokerCount, 2, 2, maxSameTextCountTop1value, maxSameTextCountTop2value))
		{
			pokerResult = GLConst.E_POKER_ANSWER.TWO_PAIR;
		}
		else if (nJokerCount + maxSameTextCountTop1value >= 2)
		{
			pokerResult = GLConst.E_POKER_ANSWER.ONE_PAIR;
		}
		else
		{
			pokerResult = GLConst.E_POKER_ANSWER.NONE;
		}
		
		m_PokerResult = pokerResult;
		
		// For NONE the stored signature is left as it was, and only m_PokerAnswer changes,
		// becoming NONE.
		if (pokerResult != GLConst.E_POKER_ANSWER.NONE)
		{
			for (int i = 0; i < 5; i++)
			{
				checkPokerPower[i] = -1;
			}


			// Builds the signature. For a flush or straight every slot carries its rank; otherwise
			// only slots matching top1 (plus top2 for full house or two pair) and jokers are set.
			// E.g. one pair 5,5,8,J,2 gives 5,5,-1,-1,-1.
			for (int i = 0; i < 5; i++)
			{
				if (isAllSameType || isAllOrderText)
				{
					checkPokerPower[i] = (int)eCardText[i];
				}
				else 
				{
					if (maxSameTextCountTop1value > 0 && maxSameTextCountTop1 == eCardText[i])
					{
						checkPokerPower[i] = (int)maxSameTextCountTop1;
					}
					
					if (pokerResult == GLConst.E_POKER_ANSWER.FULL_HOUSE || pokerResult == GLConst.E_POKER_ANSWER.TWO_PAIR)
					{
						if (maxSameTextCountTop2value > 0 && maxSameTextCountTop2 == eCardText[i])
						{
							checkPokerPower[i] = (int)maxSameTextCountTop2;
						}
					}
					
					if (eCardText[i] == GLConst.E_CARD_TEXT.JOKER)
					{
						checkPokerPower[i] = (int)GLConst.E_CARD_TEXT.JOKER;
					}
				}
			}
			
			// isDuplicate turns true when any slot differs from the stored signature, so false
			// means the same scoring cards as last time.
			for (int i = 0; i < 5; i++)
			{
				if (checkPokerPower[i] != m_CheckPoker[i])
				{
					isDuplicate = true;
				}
			}
			
			// A repeat is suppressed only when the previous call also found a rank, so after a
			// NONE call the same hand scores again.
			if (!isDuplicate && m_PokerAnswer != GLConst.E_POKER_ANSWER.NONE)
			{
				pokerResult = GLConst.E_POKER_ANSWER.NONE;
			}
			
			// Rebuilt after the comparison from the hand found (m_PokerResult), not the possibly
			// suppressed answer, so a repeated two pair or full house keeps its whole signature.
			for (int i = 0; i < 5; i++)
			{
				m_CheckPoker[i] = -1;
			}
			
			for (int i = 0; i < 5; i++)
			{
				if (isAllSameType || isAllOrderText)
				{
					m_CheckPoker[i] = (int)eCardText[i];
				}
				else 
				{
					if (maxSameTextCountTop1value > 0 && maxSameTextCountTop1 == eCardText[i])
					{
						m_CheckPoker[i] = (int)maxSameTextCountTop1;
					}
					
					if (m_PokerResult == GLConst.E_POKER_ANSWER.FULL_HOUSE || m_PokerResult == GLConst.E_POKER_ANSWER.TWO_PAIR)
					{
						if (maxSameTextCountTop2value > 0 && maxSameTextCountTop2 == eCardText[i])
						{
							m_CheckPoker[i] = (int)maxSameTextCountTop2;
						}
					}
					
					if (eCardText[i] == GLConst.E_CARD_TEXT.JOKER)
					{
						m_CheckPoker[i] = (int)GLConst.E_CARD_TEXT.JOKER;
					}
				}
			}
		}

		m_PokerAnswer = m_PokerResult;
		
		return pokerResult;
	}
	
	// cardValue로부터 card 종류를 추출
	public GLConst.E_CARD_TYPE getCardValueToCardType(int _cardValue)
	{
		// Values 0–51 and 54–105 are two runs of 13 per suit, in spade, heart, clover, diamond
		// order. 52, 53, 106 and 107 are jokers, and anything else, including -1, gives NONE. E.g.
		// 40 is DIAMOND and 70 is HEART.
		GLConst.E_CARD_TYPE cardType = GLConst.E_CARD_TYPE.NONE;
		
		if (_cardValue == -1) cardType = GLConst.E_CARD_TYPE.NONE;
		if ((0 <= _cardValue && _cardValue <= 12)||(54 <= _cardValue && _cardValue <= 66))
		{
			cardType = GLConst.E_CARD_TYPE.SPADE;
		}
		else if ((13 <= _cardValue && _cardValue <= 25)||(67 <= _cardValue && _cardValue <= 79))
		{
			cardType = GLConst.E_CARD_TYPE.HEART;
		}
		else if ((26 <= _cardValue && _cardValue <= 38)||(80 <= _cardValue && _cardValue <= 92))
		{
			cardType = GLConst.E_CARD_TYPE.CLOVER;
		}
		else if ((39 <= _cardValue && _cardValue <= 51)||(93 <= _cardValue && _cardValue <= 105))
		{
			cardType = GLConst.E_CARD_TYPE.DIAMOND;
		}
		else if (_cardValue == 52 || _cardValue == 53 || _cardValue == 106 || _cardValue == 107)
		{
			cardType = GLConst.E_CARD_TYPE.JOKER;
		}
		
		return cardType;
	}
	
	//cardValue로부터 card 숫자를 추출
	public int getCardValueToCardText(int cardIndex) {
		// Rank is the position within a 13-card suit plus one: 40 gives 40 % 13 + 1 = 2, and 60
		// gives (60 - 54) % 13 + 1 = 7. Jokers give the JOKER value, while -1 and values above 107
		// give -1.
		int	nCardText = -1;

		if (cardIndex == -1) return -1;

		if (cardIndex <= 51)
		{
			nCardText = cardIndex % 13 + 1;
		}
		else if (cardIndex >= 54 && cardIndex <= 105)
		{
			nCardText = (cardIndex - 54) % 13 + 1;
		}
		else if (cardIndex == 52 || cardIndex == 53 || cardIndex == 106 || cardIndex == 107)
		{
			nCardText = (int)GLConst.E_CARD_TEXT.JOKER;	//조커
		}
		
		return nCardText;
	}

	/// <summary>
	/// Jokers first make up any shortfall in the top count, and whatever is left may raise the
	/// second count. E.g. with 1 joker and counts 2 and 2 against (3, 2), the joker lifts the first
	/// count to 3 and none remain, but the second already has 2, so the result is true.
	/// </summary>
	public bool getTwoTextCountResult(int _jokerCount, int countTop1, int countTop2,
										int _maxSameTextCountTop1, int _maxSameTextCountTop2)
	{
		int jokerCount = _jokerCount;
		
		if (jokerCount + _maxSameTextCountTop1 >= countTop1)
		{
			if (_maxSameTextCountTop1 < countTop1)
			{
				jokerCount = jokerCount - countTop1 + _maxSameTextCountTop1;
			}
			
			if (jokerCount + _maxSameTextCountTop2 >= countTop2)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Counts the slots whose decoded rank equals text, reading all five stacks on each call.
	/// </summary>
	public int getTextCount(CardStack[] lockSlot, GLConst.E_CARD_TEXT text)
	{
		int nCount = 0;
		int[] cardValue = new int[5];
		
		for(int i = 0; i < 5; ++i) {
			cardValue[i] = lockSlot[i].LockValue();
		}
		
		for(int i = 0; i < 5; ++i) {
			if (getCardValueToCardText(cardValue[i]) == (int)text)
			{
				++nCount;
			}
		}
		
		return nCount;
	}
	
	//조커 포함 여부
	public int getJokerCount(CardStack[] lockSlot) {
		// Counts the slots whose decoded rank is the JOKER value.
		int nCount = 0;
		int[] cardText = new int[5];

		for (int i = 0; i < 5; ++i) {
			cardText[i] = getCardValueToCardText(lockSlot[i].LockValue());
		}

		for (int i = 0; i < 5; ++i) {
			if (cardText[i] == (int)GLConst.E_CARD_TEXT.JOKER) {
				++nCount;
			}
		}
		
		return nCount;
	}

	
	//같은 문양인지 체크
	public bool getIsAllSameType(CardStack[] lockSlot)
	{
		// The first slot that is neither empty nor a joker sets the reference suit. Any empty or
		// joker slot then fails the check, so a flush needs five real cards of one suit.
		int[] cardValue = new int[5];
		
		GLConst.E_CARD_TYPE[] type = new GLConst.E_CARD_TYPE[5];
		
		GLConst.E_CARD_TYPE standardType = GLConst.E_CARD_TYPE.NONE;
		
		for(int i = 0; i < 5; ++i) {
			cardValue[i] = lockSlot[i].LockValue();
		}
		
		
		for(int i = 0; i < 5; ++i) {
			type[i] = getCardValueToCardType(cardValue[i]);
		}

		for (int i = 0; i < 5; ++i)
		{
			if (type[i] == GLConst.E_CARD_TYPE.NONE || type[i] == GLConst.E_CARD_TYPE.JOKER) continue;
			standardType = type[i];
			break;
		}
		
		for(int i = 0; i < 5; ++i) {
			if (type[i] == GLConst.E_CARD_TYPE.NONE || type[i] == GLConst.E_CARD_TYPE.JOKER) return false;
			
			if (standardType == type[i]) {
				continue;
			} else {
				return false;
			}
		}
				
		return true;
	}
	
	
	//같은 숫자 or 순서인지 체크
	public bool getIsAllOrderText(CardStack[] lockSlot, int _jokerCount)
	{
		// Takes the lowest real rank, then credits each rank from that one up to rank + 4 at most
		// once, with _jokerCount added to fill gaps. E.g. 3,4,5,6,7 counts 5 and passes, while
		// 3,3,4,5,6 counts 4 and fails.
		int[] cardValue = new int[5];
		GLConst.E_CARD_TYPE[] cardType = new GLConst.E_CARD_TYPE[5];
		GLConst.E_CARD_TEXT[] text = new GLConst.E_CARD_TEXT[5];
		
		int count = 0;
		bool[] check = new bool[5];
		
		GLConst.E_CARD_TEXT standardText = GLConst.E_CARD_TEXT.NONE;
		
		
		for(int i = 0; i < 5; ++i) {
			cardValue[i] = lockSlot[i].LockValue();
		}
		
		for(int i = 0; i < 5; ++i) {
			cardType[i] = getCardValueToCardType(cardValue[i]);
			text[i] = (GLConst.E_CARD_TEXT)getCardValueToCardText(cardValue[i]);
		}
		
		for (int i = 0; i < 5; ++i) {
			check[i] = false;
		}
		
		for (int i = 0; i < 5; ++i)
		{
			// Empty and joker slots are left out of both the lowest-rank search and the run count.
			if (cardType[i] == GLConst.E_CARD_TYPE.NONE || cardType[i] == GLConst.E_CARD_TYPE.JOKER) continue;
			
			if (standardText == GLConst.E_CARD_TEXT.NONE)
			{
				standardText = text[i];
			}
			else 
			{
				if (standardText > text[i])
				{
					standardText = text[i];
				}
			}
		}
			
		for (int i = 0; i < 5; ++i)
		{
			if (cardType[i] == GLConst.E_CARD_TYPE.NONE || cardType[i] == GLConst.E_CARD_TYPE.JOKER) continue;
		
			if (!check[0] && text[i] == standardText)
			{
				check[0] = true;
				count++;
			}
			else if (!check[1] && text[i] == (standardText + 1))
			{
				check[1] = true;
				count++;
			}
			else if (!check[2] && text[i] == (standardText + 2))
			{
				check[2] = true;
				count++;
			}
			else if (!check[3] && text[i] == (standardText + 3))
			{
				check[3] = true;
				count++;
			}
			else if (!check[4] && text[i] == (standardText + 4))
			{
				check[4] = true;
				count++;
			}
		}
		
		if (_jokerCount + count == 5) return true;
		
		// When the lowest rank is A, a second pass tries the high run A, 10, J, Q, K; that hand
		// counts only 1 above but 5 here.
		if (standardText == GLConst.E_CARD_TEXT.A)
		{
			count = 0;
			for (int i = 0; i < 5; ++i)
			{
				check[i] = false;
			}
			
			for (int i = 0; i < 5; ++i)
			{
				if (!check[0] && text[i] == GLConst.E_CARD_TEXT.A)
				{
					check[0] = true;
					count++;
				}
				else if (!check[1] && text[i] == GLConst.E_CARD_TEXT.TEN)
				{
					check[1] = true;
					count++;
				}
				else if (!check[2] && text[i] == GLConst.E_CARD_TEXT.J)
				{
					check[2] = true;
					count++;
				}
				else if (!check[3] && text[i] == GLConst.E_CARD_TEXT.Q)
				{
					check[3] = true;
					count++;
				}
				else if (!check[4] && text[i] == GLConst.E_CARD_TEXT.K)
				{
					check[4] = true;
					count++;
				}
			}
			
			if (_jokerCount + count == 5) return true;
		}
		
		return false;
	}
}
