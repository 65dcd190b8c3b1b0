/*
 * Shows a prize roulette popup: it creates the roulette prefab under the UI root, fills the reward
 * labels from the chosen slot index, then each frame spins the wheel, slows it down and eases it
 * onto that slot's angle before showing the reward and confirm button. InitUIControls, run from
 * LoadPopup, reads m_nIndex and m_nCount, so SetItemIndex has to come first for the labels to
 * match the slot the wheel stops on. Closing fires the stored callback once and destroys the
 * instance, and the confirm button swaps this popup for the free shop popup, passing on the stage
 * scene.
 */
using UnityEngine;

public class RoulettePopup : PopupBase
{
	public	delegate	void	AlertPopupDelegate	();
	
	public	StageScene	m_StageScene;
	
	/// <summary>
	/// Turns per second; each frame Rotate is given velocity times deltaTime times 360 degrees.
	/// </summary>
	private	float		m_fRotateVelocity	=	4f;
	
	private	GameObject	m_GUIParent;
	private	GameObject	m_AlertPopup;
	
	private	GameObject	m_PopupParentObj;
	private	GameObject	m_RouletteObj;
	private	GameObject	m_RewardObj;
	private	GameObject	m_YesBtnObj;
	private	GameObject	m_EffectObj;
	
	private	UILabel		m_TitleText;
	private	UILabel		m_GotText;
	private	UILabel		m_RewardText;
	private	UILabel		m_CountText;
	private	UISprite	m_ItemSprite;
	
	private	AlertPopupDelegate	m_AlertCallBack;
	private	string		m_MessageString;
	
	private	int			m_nIndex;
	private	int			m_nCount;
	private float		m_fRouletteTime;
	private Vector3		m_IconRotateAxis;
	private Vector3		m_RouletteAngles	=	Vector3.zero;
	private bool		m_bComplete;
	/// <summary>
	/// Settling phase: 0 checks how far the wheel is from its slot, 1 keeps turning at one turn per
	/// second, 99 means landed and the reward is shown.
	/// </summary>
	private	int			m_nUpdateRotate;
	
	// init & destroy

	public override void LoadPopup()
	{
		FindGameObjects();
		InitUIControls();
		
		m_AlertPopup.transform.localScale   =   Vector3.one;
		m_PopupParentObj.transform.localScale   =   Vector3.one;
		
		m_nUpdateRotate		=	0;
		
		m_fRouletteTime		=	0;
		m_IconRotateAxis	=	new Vector3( 0, 0, -1 );
		
		GLS.Inst.SoundMgr.PlaySound( PlayType.OneShot, StageSceneSound.Roulette );
	}

	public override void LateLoadPopup()
	{
		// Registers this as the current popup; DestroyPopup clears it again.
		GameDataManager.instance.basePopup = this;
	}

	public override void DestroyPopup()
	{
		// The callback runs before the instance is destroyed, then is cleared so a second call
		// does not fire it again.
		if( m_AlertCallBack != null )
		{
			m_AlertCallBack();
			m_AlertCallBack = null;
		}
		Destroy( m_AlertPopup );
		GameDataManager.instance.basePopup = null;
	}

	public override void UpdatePopup()
	{
		base.UpdatePopup();

		// Both tables are read with m_nIndex in 0 to 9: fReadyTime adds extra full-speed time per
		// slot, fRoutSpotZ is the z angle of each slot, about 36 degrees apart.
		float[]	fReadyTime	=	{ 0, 0.025f, 0.05f, 0.076f, 0.10f, 0.125f, 0.15f, 0.175f, 0.2f, 0.225f };
		float[]	fRoutSpotZ	=	{ 19, 343, 307, 270, 235, 199, 163, 127, 91, 55 };
			
		if( m_bComplete == false )
		{
			m_fRouletteTime	+=	Time.deltaTime;

			// Example for index 3: full speed until 0.995 + 0.076 = 1.071 s, then the speed falls
			// by 4 per second and reaches zero at 2.071 s.
			if( m_fRouletteTime > 0.995f + fReadyTime[ m_nIndex ] )
			{
				m_fRotateVelocity	=	4f - ( (m_fRouletteTime - (0.995f + fReadyTime[ m_nIndex ])) * 4 );
				
				if( m_fRotateVelocity <= 0 )
				{
					m_RouletteAngles	=	m_RouletteObj.transform.localEulerAngles;
					
					m_fRouletteTime	=	0;
					m_fRotateVelocity		=	0;
					m_bComplete		=	true;
					
					m_nUpdateRotate	=	0;
				}
			}

			m_RouletteObj.transform.Rotate( m_IconRotateAxis, ( m_fRotateVelocity * Time.deltaTime ) * 360 );
		}
		else
		{
			m_fRouletteTime	+=	Time.deltaTime;
			
			if( m_nUpdateRotate == 0 )
			{
				// The added 360s cancel, so this is the plain angle difference; more than 36
				// degrees, one slot, keeps the wheel turning, otherwise it snaps straight to the
				// slot.
				if( Mathf.Abs( ( 360 + m_RouletteAngles.z ) - ( 360 + fRoutSpotZ[ m_nIndex ] ) ) > 36 )
				{
					m_nUpdateRotate		=	1;
				}
				else
				{
					m_nUpdateRotate		=	99;
					
					m_RouletteAngles.z				=	fRoutSpotZ[ m_nIndex ];
					m_RouletteObj.transform.localEulerAngles	=	m_RouletteAngles;
				}
			}
			else if( m_nUpdateRotate == 1 )
			{
				// Only z is taken from the rotated transform; x and y come from the angles saved
				// when the wheel stopped.
				m_RouletteObj.transform.Rotate( m_IconRotateAxis, Time.deltaTime * 360 );
				m_RouletteAngles.z	=	m_RouletteObj.transform.localEulerAngles.z;
				m_RouletteObj.transform.localEulerAngles	=	m_RouletteAngles;
				
				// At 60 frames per second each step is 6 degrees, smaller than this 16-degree-wide
				// window.
				if( Mathf.Abs( ( 360 + m_RouletteAngles.z ) - ( 360 + fRoutSpotZ[ m_nIndex ] ) ) < 8 )
				{
					m_nUpdateRotate		=	99;
					
					m_RouletteAngles.z				=	fRoutSpotZ[ m_nIndex ];
					m_RouletteObj.transform.localEulerAngles	=	m_RouletteAngles;
				}
			}
		}
		
		
		// Runs every frame once landed, so SettingReadyLabel repeats; the activeSelf checks skip
		// needless activation.
		if( m_nUpdateRotate == 99 )
		{
			m_StageScene.SettingReadyLabel();
			
			if( m_RewardObj.activeSelf == false )
			{
				m_RewardObj.SetActive( true );
			}
			
			if( m_YesBtnObj.activeSelf == false )
			{
				m_YesBtnObj.SetActive( true );
			}
		}
	}
	
	
	
	
	/// <summary>
	/// idx 0 picks one of the gold slots 0, 3, 5 or 8; any other idx picks idx or idx + 5, the two
	/// slots with the same item, e.g. 2 gives 2 or 7, both wild card.
	/// </summary>
	public void	SetItemIndex( int idx, int count )
	{
		int nRand	=	0;
		
		if( idx == 0 )
		{
			nRand	=	Util.GetRand( 0, 3 );
			if( nRand == 0 )
			{
				m_nIndex	=	0;
			}
			else if( nRand == 1 )
			{
				m_nIndex	=	3;
			}
			else if( nRand == 2 )
			{
				m_nIndex	=	5;
			}
			else if( nRand == 3 )
			{
				m_nIndex	=	8;
			}
		}
		else
		{
			nRand		=	Util.GetRand( 0, 1 );
			m_nIndex	=	idx + ( nRand * 5 );
		}
		
		m_nCount	=	count;
	}
	
	
	
	
	public void SetDelegate( AlertPopupDelegate	dele )
	{
		m_AlertCallBack = dele;
	}

	/// <summary>
	/// Unlike SetDelegate this adds to the chain; all added callbacks run together when the popup
	/// is destroyed.
	/// </summary>
	public void AddDelegate( AlertPopupDelegate	dele )
	{
		m_AlertCallBack	+=	dele;
	}
	
	
	
	
	private void FindGameObjects()
	{
		m_GUIParent = GLS.Inst.UIMgrObj;
		// Each child path below has to exist in this prefab.
		GameObject popup = Resources.Load( "Prefabs/Popup/RoulettePopup" ) as GameObject;
		m_AlertPopup = Instantiate( popup );
		m_AlertPopup.transform.parent = m_GUIParent.transform;
		
		m_PopupParentObj = m_AlertPopup.transform.FindChild( "Popup" ).gameObject;
		m_RouletteObj	 = m_PopupParentObj.transform.FindChild( "RouletteSprite" ).gameObject;
		m_RewardObj		 = m_PopupParentObj.transform.FindChild( "RewardView" ).gameObject;
		m_YesBtnObj		 = m_PopupParentObj.transform.FindChild( "YesBtn" ).gameObject;
		m_EffectObj		 = m_PopupParentObj.transform.FindChild( "Effect" ).gameObject;
		
		m_TitleText		 = m_PopupParentObj.transform.FindChild( "TitleLabel" ).GetComponent<UILabel>();
		m_GotText		 = m_PopupParentObj.transform.FindChild( "RewardView/GotLabel" ).GetComponent<UILabel>();
		m_RewardText	 = m_PopupParentObj.transform.FindChild( "RewardView/RewardLabel" ).GetComponent<UILabel>();
		m_CountText		 = m_PopupParentObj.transform.FindChild( "RewardView/CountLabel" ).GetComponent<UILabel>();
		m_ItemSprite	 = m_PopupParentObj.transform.FindChild( "RewardView/Sprite" ).GetComponent<UISprite>();
	}

	private void InitUIControls()
	{
		string[]	items	=
		{
			"goldTitle",
			"undoTitle",
			"wildCardTitle",
			"goldTitle",
			"unlockTitle",
			"goldTitle",
			"undoTitle",
			"wildCardTitle",
			"goldTitle",
			"unlockTitle",
		};
		string[]	spriteName	=
		{
			"gold",
			"item_undo",
			"item_wildcard",
			"gold",
			"item_unlock",
			"gold",
			"item_undo",
			"item_wildcard",
			"gold",
			"item_unlock",
		};
		
		m_TitleText.text	=	Localization.Get( "jokerRoulette" );
		
		m_GotText.text		=	Localization.Get( "got" );
		m_RewardText.text	=	Localization.Get( items[m_nIndex] );
		// The format adds group separators, e.g. 1500 shows as "X 1,500".
		m_CountText.text	=	"X " + m_nCount.ToString( "###,##0" );
		
		m_ItemSprite.spriteName	=	spriteName[m_nIndex];
		m_ItemSprite.MakePixelPerfect();
		
		// These stay hidden until the settling phase reaches 99.
		m_RewardObj.SetActive( false );
		m_YesBtnObj.SetActive( false );
		m_EffectObj.SetActive( false );

		UIEventListener.Get( m_YesBtnObj ).onClick = delegate(GameObject sender)
		{
			OnYesBtnClick();
		};
	}
	
	
	
	
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	//	delegates
	////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	private void OnYesBtnClick()
	{
		// The stage scene is handed on so the free shop popup can keep working with it.
		GLS.Inst.PopupMgr.DestroyPopup( this );
		FreeShopPopup   popup	=   GLS.Inst.PopupMgr.ShowPopup( PopupType.FreeShop ) as FreeShopPopup;
		popup.m_StageScene		=	m_StageScene;
	}
}
