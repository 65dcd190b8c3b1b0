/*
 * Spawns one combo effect per call: it instantiates the prefab under this object, attaches a
 * ComboEffect and hands it the combo count.
 */
using UnityEngine;

public class ComboEffectManager : MonoBehaviour {
	
	public 	GameScene	m_GameScene;			// 게임 씬 컨트롤러
	
	public GameObject comboEffectPrefab;
	
	
	public void CreateComboEffect(int count)
	{
		GameObject instancePrefab = GameObject.Instantiate(comboEffectPrefab);
		instancePrefab.transform.parent = 	gameObject.transform;
		ComboEffect  comboEffect = instancePrefab.AddComponent<ComboEffect>();
		comboEffect.SetComboEffectText(count);
	}
}
