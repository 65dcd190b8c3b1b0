/*
 * Holds a text label still for 1.5 seconds, then lifts it at 100 units per second while its alpha
 * eases toward zero over one second; the object is destroyed 2.5 seconds after
 * SetChapterUnlockText.
 */
using UnityEngine;


public class ChapterUnlockEffect : MonoBehaviour
{
    private float m_StopTime = 0f;
    private float m_FadeOutDeltaTime = 0f;
    private UILabel m_ChapterUnlockText = null;
    private Color m_CurrColor = new Color();

    public void SetChapterUnlockText(string text)
    {
        transform.localScale = Vector3.one;
        Destroy(gameObject, 2.5f);
        
		// Update reads this label once 1.5 seconds pass, so this method must run before then.
		m_ChapterUnlockText = GetComponent<UILabel>();
        m_CurrColor = m_ChapterUnlockText.color;
        m_ChapterUnlockText.text = text;
    }

    void Update()
    {
        Vector3 pos;

        pos = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);

        m_StopTime += Time.deltaTime;

        if (m_StopTime > 1.5f)
        {
            pos.y += 100f * Time.deltaTime;
            transform.localPosition = pos;

            if (m_FadeOutDeltaTime < 1.0)
            {
                m_FadeOutDeltaTime += Time.deltaTime;
                // Quarter-sine ease: at 0.5 seconds the angle is pi/4, so alpha is 1 - 0.707,
                // about 0.29.
                float fAngle = (m_FadeOutDeltaTime / 1.0f) * 0.5f * Mathf.PI;
                m_CurrColor.a = 1.0f - Mathf.Sin(fAngle);
            }
            else
            {
                m_CurrColor.a = 0.0f;
                m_FadeOutDeltaTime = 0f;
            }
            m_ChapterUnlockText.color = m_CurrColor;
        }
    }
}
