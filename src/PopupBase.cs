/*
 * Popup lifecycle contract: load and destroy are required; late-load, update, GUI and application
 * pause/quit hooks default to doing nothing.
 */
using UnityEngine;

public abstract class PopupBase
{
	protected const string POPUP_RES_PATH = "Prefabs/Popup/";
	
	public abstract void LoadPopup();
	public virtual void LateLoadPopup() {}
	public abstract void DestroyPopup();
	public virtual void UpdatePopup() {}
	public virtual void UpdateGUI() { }
	
	public virtual void OnApplicationPause(bool pause) { }
	public virtual void OnApplicationQuit() { }
}
