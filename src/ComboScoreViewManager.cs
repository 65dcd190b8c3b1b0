/*
 * Spawns a combo score view under this object and, before showing the text, adds the score to both
 * GameDataManager's running total and the game manager's undo score.
 */
using UnityEngine;

public class ComboScoreViewManager : MonoBehaviour {
	
	public 	GameScene	m_GameScene;			// 게임 씬 컨트롤러
	
	public GameObject comboScorePrefab;
	
	
	public void CreateComboScoreView(int score)
	{
		GameObject instancePrefab = GameObject.Instantiate(comboScorePrefab);
		instancePrefab.transform.parent = 	gameObject.transform;
		
		GameDataManager.instance.m_lGameTotalScore += score;
		m_GameScene.GameMgr.gameUndoScore += score;
				
		ComboScoreView comboScoreView = instancePrefab.AddComponent<ComboScoreView>();
		comboScoreView.SetComboScoreText(score);
	}
}
