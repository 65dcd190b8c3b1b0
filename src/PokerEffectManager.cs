using UnityEngine;

public class PokerEffectManager : MonoBehaviour 
{

    public GameScene m_GameScene;			// Main Game Scene. 

	public GameObject effectPrefab;			// Each poker image. 
    
    public void CreateEffect(GLConst.E_POKER_ANSWER effect)
    {
        // Points indexed by the E_POKER_ANSWER value, so the order must match the enum; an
        // out-of-range value throws. Straight scores more than flush here.
        int[] pokerScore = 
        {
	        0, 				// NONE
	        500,			// ONE PAIR
	        1000,			// TWO PAIR
	        5000, 			// THREE OF A KIND
	        30000, 			// STRAIGHT
	        10000, 			// FLUSH
	        60000, 			// FULL HOUSE
	        100000, 		// FOUR OF A KIND
	        200000, 		// STRAIGHT FLUSH
	        350000			// ROYAL STRAIGHT FLUSH
        };

        // The prefab must carry a UILabel, since PokerEffect reads one in SetEffectText.
        GameObject poker = Instantiate(effectPrefab);

        poker.transform.parent = this.gameObject.transform;
        PokerEffect pokerEffect = poker.AddComponent<PokerEffect>();
        pokerEffect.SetEffectText((int)(effect));

		// The same points go to the total, undo and poker scores so they stay in step.
		GameDataManager.instance.m_lGameTotalScore += pokerScore[(int)(effect)];
        m_GameScene.GameMgr.gameUndoScore += pokerScore[(int)(effect)];
        m_GameScene.GameMgr.gamePokerScore += pokerScore[(int)(effect)];
        StartCoroutine(m_GameScene.GameUIMgr.UpdateScoreView());
    }
}
