using UnityEngine;


/// <summary>
/// Spawns the chapter-locked notice, allowing only one at a time.
/// </summary>
public class ChapterUnlockManager : MonoBehaviour
{
    public GameObject chapterUnlockPrefab;
    private GameObject chapterUnlockView;

    public void CreateChapterUnlockView(string text)
    {
        // chapterUnlockView turns null once the effect destroys itself, so repeated clicks during the
        // 2.5 seconds add nothing.
        if (chapterUnlockView == null)
        {
            chapterUnlockView = Instantiate(chapterUnlockPrefab);

            chapterUnlockView.transform.parent = gameObject.transform;

            var chapterUnlockEffect = chapterUnlockView.AddComponent<ChapterUnlockEffect>();
            chapterUnlockEffect.SetChapterUnlockText(text);
            GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.error_popup);
        }
    }   
}
