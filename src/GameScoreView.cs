/*
 * Shows a "+score" label in one of five fixed columns, holds it for one second, then floats it
 * upward while fading, and destroys it two seconds after setup. SetGameScoreText caches the
 * UILabel and color that Update's fade writes to.
 */
using UnityEngine;

public class GameScoreView : MonoBehaviour 
{
	private float			m_StopTime;
	private float			m_FadeOutDeltaTime;
	private UILabel			m_GameScoreText;
	private Color			m_CurrColor;
	
	public void SetGameScoreText(int index, int score)
    {
		// X positions of the five columns; index must be 0 to 4 or the lookup throws
		// IndexOutOfRangeException. Index 2 places the label at x=30, y=-85.
		float[]				posValue = {-260.0f,-115.0f,30.0f,170.0f,320.0f};
		Vector3				localSetPosition;
        
        localSetPosition = new Vector3(posValue[index],-85.0f,transform.localPosition.z);
        transform.localScale = Vector3.one;

        Destroy(gameObject,2.0f);
        transform.localPosition = localSetPosition;
        
        m_GameScoreText = GetComponent<UILabel>();
        m_CurrColor = m_GameScoreText.color;
		
        m_GameScoreText.text = "+" + score.ToString();
    }
	
    void Update() {
		Vector3	localPosition;

		localPosition = new	Vector3(transform.localPosition.x,transform.localPosition.y,transform.localPosition.z);
		
		m_StopTime += Time.deltaTime;
		if( m_StopTime > 1.0f ) {
			localPosition.y += 100f*Time.deltaTime;
			transform.localPosition = localPosition;
			
			if( m_FadeOutDeltaTime < 1.0f )
			{
				m_FadeOutDeltaTime += Time.deltaTime;
				float angle =  m_FadeOutDeltaTime/1.0f *0.5f*3.1415926f;
				m_CurrColor.a = 1.0f - Mathf.Sin(angle);
			}
            else
            {
				m_CurrColor.a = 0.0f;
                m_FadeOutDeltaTime = 0;
            }

            m_GameScoreText.color = m_CurrColor;
		}
	}	
}
