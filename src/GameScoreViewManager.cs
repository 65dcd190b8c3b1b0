using UnityEngine;

public class GameScoreViewManager : MonoBehaviour
{
    public GameScene m_GameScene;

    public GameObject gameScorePrefab;


    /// <summary>
    /// Spawns a score view under this object, then adds the score to the game total and the undo
    /// tally.
    /// </summary>
    public void CreateGameScoreView(int index, int score)
    {
        GameObject go = Instantiate(gameScorePrefab);
        go.transform.parent = gameObject.transform;

        GameScoreView gsv = go.AddComponent<GameScoreView>();

        gsv.SetGameScoreText(index, score);

        GameDataManager.instance.m_lGameTotalScore += score;

        m_GameScene.GameMgr.gameUndoScore += score;

        // Runs after both totals are updated, so the refreshed view reads the new values.
        StartCoroutine(m_GameScene.GameUIMgr.UpdateScoreView());
    }


}
