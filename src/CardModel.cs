/*
 * Sets the sprites of a card and its four child renderers from cardIndex. ToggleFace(true) shows
 * the face with its number, suit symbols and key marker. ToggleFace(false) shows the back, whose
 * background comes from GameDataManager's current collection. Awake looks up the children named
 * symbol_1, symbol_2, key and number and caches their renderers, so it has to run before
 * ToggleFace is called.
 */
using UnityEngine;

public class CardModel : MonoBehaviour
{
	
	private GameObject cardSymbol_1;
	private GameObject cardSymbol_2;
	private GameObject cardKey;
	private GameObject cardNumber;

	public Sprite space;
	
	public Sprite board;
	public Sprite key;
	public Sprite keySymbol;
	public Sprite lockSymbol;
	
	public Sprite[] blackNumber;
	public Sprite[] redNumber;
	
	public Sprite[] symbol;
	public Sprite[] joker;
	
	public Sprite[] italyBg;
	public Sprite[] spainBg;
	
	public Sprite[] japanBg;
	public Sprite[] franceBg;
	public Sprite[] usaBg;
	
	private SpriteRenderer spriteRenderer;
	private SpriteRenderer spriteSymbol_1Renderer;
	private SpriteRenderer spriteSymbol_2Renderer;
	private SpriteRenderer spriteKeyRenderer;
	private SpriteRenderer spriteNumberRenderer;
	
	/// <summary>
	/// Indices 0–51 are the plain cards and 52–53 the two jokers. 54–105 are the plain cards again
	/// with the key sprite, and 106–107 are the jokers with the key sprite. 999 is checked only
	/// when showing the back.
	/// </summary>
	public int cardIndex;
	
	
	public void ToggleFace(bool showFace)
	{
		if(showFace)
		{
			spriteRenderer.sprite = board;
			// An index above 107 matches no branch below, so only the board sprite changes and the
			// other renderers keep their previous sprites.
			if(cardIndex <= 51)
			{
				spriteKeyRenderer.sprite = space;
				// Within each 13-card block the number is index % 13 and the suit is index / 13.
				// Blocks 0 and 2 use black numbers and blocks 1 and 3 use red. Example: 30 falls
				// in 26–38, so it gets blackNumber[4] and symbol[2].
				if( cardIndex <= 12 || (cardIndex >= 26 && cardIndex <= 38) )
				{
					spriteNumberRenderer.sprite = blackNumber[cardIndex % 13];
				}
				else if( (cardIndex >= 13 && cardIndex <= 25) || (cardIndex >= 39 && cardIndex <= 51))
				{
					spriteNumberRenderer.sprite = redNumber[cardIndex % 13];
				}
				
				spriteSymbol_1Renderer.sprite = symbol[cardIndex / 13];
				spriteSymbol_2Renderer.sprite = symbol[cardIndex / 13];
			}
			else if( cardIndex == 52 || cardIndex == 53 )
			{
				// Jokers take joker[0] or joker[1] and symbol slots 4 or 5, so symbol needs at
				// least six entries.
				spriteKeyRenderer.sprite = space;
				if(cardIndex == 52)
				{
					spriteNumberRenderer.sprite = joker[0];
					spriteSymbol_1Renderer.sprite = symbol[4];
					spriteSymbol_2Renderer.sprite = symbol[4];
				}
				else if(cardIndex == 53)
				{
					spriteNumberRenderer.sprite = joker[1];
					spriteSymbol_1Renderer.sprite = symbol[5];
					spriteSymbol_2Renderer.sprite = symbol[5];
				}
			}
			else if( cardIndex >= 54 && cardIndex <= 105)
			{
				spriteKeyRenderer.sprite = key;
				if(  (cardIndex >= 54 && cardIndex <= 66) || (cardIndex >= 80 && cardIndex <= 92))
				{
					// Subtracting 54 maps these back onto 0–51: 80 becomes 26, which gives
					// blackNumber[0] and symbol[2].
					spriteNumberRenderer.sprite = blackNumber[(cardIndex-54) % 13];
				}
				else if( (cardIndex >= 67 && cardIndex <= 79) || (cardIndex >= 93 && cardIndex <= 105))
				{
					spriteNumberRenderer.sprite = redNumber[(cardIndex-54) % 13];
				}
				
				spriteSymbol_1Renderer.sprite = symbol[(cardIndex-54) / 13];
				spriteSymbol_2Renderer.sprite = symbol[(cardIndex-54) / 13];	
			}
			else if(cardIndex == 106 || cardIndex == 107)
			{
				spriteKeyRenderer.sprite = key;
				if(cardIndex == 106)
				{
					spriteNumberRenderer.sprite = joker[0];
					spriteSymbol_1Renderer.sprite = symbol[4];
					spriteSymbol_2Renderer.sprite = symbol[4];
				}
				else if(cardIndex == 107)
				{
					spriteNumberRenderer.sprite = joker[1];
					spriteSymbol_1Renderer.sprite = symbol[5];
					spriteSymbol_2Renderer.sprite = symbol[5];
				}
			}
		}
		else
		{
			// On the back, the number renderer shows a blank for plain cards, lockSymbol for 999
			// and keySymbol for any other index.
			if( cardIndex < 54)
			{
				spriteNumberRenderer.sprite = space;
			}
			else if(cardIndex ==999)
			{
				spriteNumberRenderer.sprite = lockSymbol;
			}
			else
			{
				spriteNumberRenderer.sprite = keySymbol;
			}
			
			// The collection number picks one of several sets of 50 backgrounds. number / 50
			// chooses the country set and number % 50 the entry, so 137 gives spainBg[37]. At 250
			// or above no branch matches and the background sprite stays as it was.
			if(GameDataManager.instance._nowCardCollection/50 == 0)
			{
				spriteRenderer.sprite = franceBg[GameDataManager.instance._nowCardCollection % 50];
			}
			else if(GameDataManager.instance._nowCardCollection/50 == 1)
			{
				spriteRenderer.sprite = italyBg[GameDataManager.instance._nowCardCollection % 50];
			}
			else if(GameDataManager.instance._nowCardCollection/50 == 2)
			{
				spriteRenderer.sprite = spainBg[GameDataManager.instance._nowCardCollection % 50];
			}
			else if(GameDataManager.instance._nowCardCollection/50 == 3)
			{
				spriteRenderer.sprite = usaBg[GameDataManager.instance._nowCardCollection % 50];
			}
			else if(GameDataManager.instance._nowCardCollection/50 == 4)
			{
				spriteRenderer.sprite = japanBg[GameDataManager.instance._nowCardCollection % 50];
			}
			spriteSymbol_1Renderer.sprite = space;
			spriteSymbol_2Renderer.sprite = space;
			spriteKeyRenderer.sprite = space;
		}
	}

	void Awake()
	{
		cardSymbol_1 = this.gameObject.transform.FindChild("symbol_1").gameObject;
		cardSymbol_2 = this.gameObject.transform.FindChild("symbol_2").gameObject;
		cardKey = this.gameObject.transform.FindChild("key").gameObject;
		cardNumber = this.gameObject.transform.FindChild("number").gameObject;
		
		spriteRenderer = this.GetComponent<SpriteRenderer>();
		spriteSymbol_1Renderer = cardSymbol_1.GetComponent<SpriteRenderer>();
		spriteSymbol_2Renderer = cardSymbol_2.GetComponent<SpriteRenderer>();
		spriteKeyRenderer = cardKey.GetComponent<SpriteRenderer>();
		spriteNumberRenderer = cardNumber.GetComponent<SpriteRenderer>();
	}
}
