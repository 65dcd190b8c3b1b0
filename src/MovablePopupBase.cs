/*
 * Abstract base for popups that split loading into two overridable hooks, FindGameObjects then
 * SetPopupInitPos, both empty here. Destroying runs the optional destroy callback first and then
 * destroys m_MovablePopupObj, which stays null unless a subclass assigns it.
 */
using UnityEngine;

public abstract class MovablePopupBase : PopupBase
{
	public delegate void DestroyDelegate();
	
	protected GameObject m_MovablePopupObj;
	
	protected GameObject m_AnimBtnObj;
	protected UIButton m_AnimBtn;
	
	protected DestroyDelegate m_DestroyCallBack;
	
	public override void LoadPopup()
	{
		FindGameObjects();
		SetPopupInitPos();
	}
	
	public override void LateLoadPopup()
	{
	}
	
	public override void DestroyPopup()
	{
		if (m_DestroyCallBack != null)
		{
			m_DestroyCallBack();
		}
		
		GameObject.Destroy(m_MovablePopupObj);
	}
	
	public virtual void SetDestroyDelegate(DestroyDelegate callBack)
	{
		m_DestroyCallBack = callBack;
	}
	
	public virtual void AddDestroyDelegate(DestroyDelegate callBack)
	{
		// Appends to the multicast chain, so every registered callback runs on destroy;
		// SetDestroyDelegate replaces the whole chain instead.
		m_DestroyCallBack += callBack;
	}
	
	public virtual void ClearDestroyDelegate()
	{
		m_DestroyCallBack = null;
	}
	
	protected virtual void FindGameObjects()
	{
	}
	
	protected virtual void SetPopupInitPos()
	{
	}
}
