/*
 * Drives a full-screen fade plane under the UI manager for scene transitions. LoadScene sets
 * defaults and finds or creates the plane. DoFadeIn and DoFadeOut start a fade, and UpdateScene
 * advances whichever is active once per frame. Alpha follows a quarter sine wave over the fade
 * duration. In the stage and game scenes, and also the logo scene when fading out, the plane is
 * instead held opaque with its tip view shown.
 */
using UnityEngine;

public class FadableScene : SceneBase
{
	private const string SCENE_RES_PATH = "Prefabs/FadableScene/";
	private const string FADABLE_PLANE_NAME = "FadablePlane";
	
	private float m_FadeInDuration;
	private float m_FadeOutDuration;
	private float m_FadeInDeltaTime;
	private float m_FadeOutDeltaTime;
	/// <summary>
	/// Starting one fade clears the other flag, so at most one fade advances at a time.
	/// </summary>
	private bool m_DoFadeIn;
	private bool m_DoFadeOut;
	
	private Color m_FadeColor;
	private Color m_CurrColor;
	
	
	private GameObject m_FadablePlane;
	private GameObject m_FadableView;
	private UISprite m_FadebleSprite;
	private UILabel m_FadebleLabel;
	private UILabel m_BrewingLabel;
	
	public override void LoadScene()
	{
		m_FadeInDuration 	= 0.1f;
		// With a fade-out duration of 0, the first update ends the fade out at once and leaves the
		// plane opaque.
		m_FadeOutDuration 	= 0.0f; 
		
		m_FadeInDeltaTime 	= 0.0f;
		m_FadeOutDeltaTime 	= 0.0f; 
		
		m_DoFadeIn			= false;
		m_DoFadeOut 		= false;
		
		m_FadeColor			= Color.black;
		m_CurrColor			= m_FadeColor;
		
		FindObjects();
		
		m_FadebleSprite.color = m_CurrColor;
	}
	
	public override void DestroyScene()
	{
	}
	
	public override void UpdateScene()
	{
		if (m_DoFadeIn)
		{
			DoFadeInUpdate();
		}
		
		if (m_DoFadeOut)
		{
			DoFadeOutUpdate();
		}
	}
	
	protected Color FadeColor
	{
		get { return m_FadeColor; }
		set { m_FadeColor = value; }
	}
	
	protected float FadeInDuration
	{
		get { return m_FadeInDuration; }
		set { m_FadeInDuration = value; }
	}
	
	protected float FadeOutDuration
	{
		get { return m_FadeOutDuration; }
		set { m_FadeOutDuration = value; }
	}
	
	protected bool IsFadeIn
	{
		get { return m_DoFadeIn; }
	}
	
	protected bool IsFadeOut
	{
		get { return m_DoFadeOut; }
	}
	
	
	protected void DoFadeIn()
	{
		m_CurrColor					= m_FadeColor;
		m_FadebleSprite.color		= m_CurrColor;
		
		m_FadablePlane.SetActive(true);
		m_FadableView.SetActive(false);
		m_FadebleSprite.enabled 	= true;
		
		// In these scenes DoFadeInUpdate does not animate alpha. The plane stays opaque with the
		// view shown until the duration passes and the plane is hidden.
		if (GLS.Inst.SceneMgr.m_CurrScene == SceneType.StageScene || GLS.Inst.SceneMgr.m_CurrScene == SceneType.GameScene)
		{
			m_CurrColor.a				= 1.0f;
			m_FadebleSprite.color		= m_CurrColor;
			
			m_FadableView.SetActive(true);
		}
		
		m_FadeInDeltaTime	= 0.0f;
		m_DoFadeOut 		= false;
		m_DoFadeIn			= true;
	}
	
	protected void DoFadeOut()
	{
		m_CurrColor					= m_FadeColor;
		// A fade out starts fully transparent and rises toward opaque.
		m_CurrColor.a				= 0.0f;
		m_FadebleSprite.color		= m_CurrColor;
		
		m_FadablePlane.SetActive(true);
		m_FadableView.SetActive(false);
		m_FadebleSprite.enabled 	= true;
		
		if (GLS.Inst.SceneMgr.m_CurrScene == SceneType.StageScene || GLS.Inst.SceneMgr.m_CurrScene == SceneType.GameScene || GLS.Inst.SceneMgr.m_CurrScene == SceneType.LogoScene)
		{
			m_CurrColor.a				= 1.0f;
			m_FadebleSprite.color		= m_CurrColor;
			
			m_FadableView.SetActive(true);
		}
		
		m_FadeOutDeltaTime 	= 0.0f;
		m_DoFadeIn 			= false;
		m_DoFadeOut			= true;
		
		string[] TipList = new string[]{ "TIP_1", "TIP_2", "TIP_3", "TIP_4", "TIP_5", "TIP_6"};
		// The index must stay within the six keys of TipList.
		int index = Util.GetRand(0,5);
		
		m_FadebleLabel.text = Localization.Get(TipList[index]);
		m_BrewingLabel.text = Localization.Get("brewing");
	}
	
	private void FindObjects()
	{
		Transform trans = GLS.Inst.UIMgrObj.transform.FindChild(FADABLE_PLANE_NAME);
		
		// The plane is reused if it already sits under the UI manager. Otherwise it is loaded from
		// Resources, renamed so later lookups find it, and parented there at scale 1. Either way
		// it must contain View, View/TipLabel and View/BrewingLabel.
		if ( trans == null)
		{
			m_FadablePlane = Object.Instantiate(Resources.Load(SCENE_RES_PATH + FADABLE_PLANE_NAME)) as GameObject;
			m_FadablePlane.name = FADABLE_PLANE_NAME;
		
			m_FadablePlane.transform.parent = GLS.Inst.UIMgrObj.transform;
			m_FadablePlane.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			
			m_FadebleSprite	= m_FadablePlane.GetComponent<UISprite>();
		}
		else
		{
			m_FadablePlane = trans.gameObject;
			m_FadebleSprite = m_FadablePlane.GetComponent<UISprite>();
		}
		
		m_FadableView = m_FadablePlane.transform.FindChild("View").gameObject;

		
		m_FadebleLabel = m_FadablePlane.transform.FindChild("View/TipLabel").GetComponent<UILabel>();
		m_BrewingLabel = m_FadablePlane.transform.FindChild("View/BrewingLabel").GetComponent<UILabel>();
		
	}
	
	
	private void DoFadeInUpdate()
	{
		if (m_FadeInDeltaTime < m_FadeInDuration)
		{
			m_FadeInDeltaTime += Time.deltaTime;
			
			if (GLS.Inst.SceneMgr.m_CurrScene != SceneType.StageScene && GLS.Inst.SceneMgr.m_CurrScene != SceneType.GameScene)
			{
				// percent runs from 0 to π/2, so alpha falls from 1 to 0. With a duration of 0.1,
				// 0.05 s elapsed gives sin(π/4) ≈ 0.71 and alpha ≈ 0.29.
				float percent = (m_FadeInDeltaTime / m_FadeInDuration) * 0.5f * Mathf.PI;
				m_CurrColor.a = 1.0f - Mathf.Sin(percent);
			}
		}
		else
		{
			m_CurrColor.a = 0.0f;
			
			if (GLS.Inst.SceneMgr.m_CurrScene == SceneType.StageScene || GLS.Inst.SceneMgr.m_CurrScene == SceneType.GameScene)
			{
				// Alpha is left at 1 here, but the plane is deactivated below anyway.
				m_CurrColor.a = 1.0f;
			}
			
			m_FadeInDeltaTime 	= 0.0f;
			m_DoFadeIn 			= false;
			
			m_FadablePlane.SetActive(false);
		}
		
		m_FadebleSprite.color = m_CurrColor;
	}
	
	private void DoFadeOutUpdate()
	{
		if (m_FadeOutDeltaTime < m_FadeOutDuration)
		{
			m_FadeOutDeltaTime += Time.deltaTime;
			
			if (GLS.Inst.SceneMgr.m_CurrScene != SceneType.StageScene && GLS.Inst.SceneMgr.m_CurrScene != SceneType.GameScene &&  GLS.Inst.SceneMgr.m_CurrScene != SceneType.LogoScene)
			{
				float percent = (m_FadeOutDeltaTime/ m_FadeOutDuration) * 0.5f * Mathf.PI;
				m_CurrColor.a = Mathf.Sin(percent);
			}
		}
		else
		{
			m_CurrColor.a = 1.0f;
			// DoFadeOut resets this to 0 before the next fade out reads it.
			m_FadeOutDeltaTime = 0.5f; 
			m_DoFadeOut = false;
		}
		
		m_FadebleSprite.color = m_CurrColor;
	}
}
