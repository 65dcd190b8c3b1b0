using UnityEngine;


/// <summary>
/// Spawns the chapter-locked notice, allowing only one at a time.
/// </summary>
public class ChapterUnlockManager : MonoBehaviour
{
    public GameObject chapterUnlockPrefab;
    private GameObject cardCopy;

    public void CreateChapterUnlockView(string text)
    {
        // cardCopy turns null once the effect destroys itself, so repeated clicks during the 2.5
        // seconds add nothing.
        if (cardCopy == null)
        {
            cardCopy = Instantiate(chapterUnlockPrefab);

            cardCopy.transform.parent = gameObject.transform;

            var chapterUnlockEffect = cardCopy.AddComponent<ChapterUnlockEffect>();
            chapterUnlockEffect.SetChapterUnlockText(text);
            GLS.Inst.SoundMgr.PlayGlobalSound(PlayType.OneShot, GlobalSound.error_popup);
        }
    }   
}
