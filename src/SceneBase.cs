/*
 * Scene base: subclasses must implement loading and teardown, while the later-load, update, GUI,
 * pause and quit hooks do nothing unless overridden.
 */
using UnityEngine;

public abstract class SceneBase 
{
    public abstract void LoadScene();
    public abstract void DestroyScene();
    public virtual void LateLoadScene () {}
    public virtual void UpdateScene() {}
    public virtual void UpdateGUI() {}
    public virtual void OnApplicationPause (bool pause) {}
    public virtual void OnApplicationQuit () {}
}
