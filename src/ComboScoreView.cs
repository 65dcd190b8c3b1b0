/*
 * Shows a "+score" label at a fixed spot (268, 182), keeps it still for one second, then moves it
 * down while fading it, and destroys it two seconds after setup. SetComboScoreText caches the
 * UILabel and starting color that Update's fade writes to, so it must run before the first second
 * passes.
 */
using UnityEngine;

public class ComboScoreView : MonoBehaviour {
	
	private float			m_StopTime;		
	private float			m_FadeOutDeltaTime;
	private UILabel			m_ComboScoreText;
	private Color			m_CurrColor;
	
	public void SetComboScoreText(int score)
    {
		Vector3	localSetPosition;
        
        localSetPosition = new Vector3(268,182,this.transform.localPosition.z);
        transform.localScale = Vector3.one;
        Destroy(gameObject, 2.0f);
        transform.localPosition = localSetPosition;

        m_ComboScoreText = GetComponent<UILabel>();
        m_CurrColor = m_ComboScoreText.color;
		
        m_ComboScoreText.text = "+" + score.ToString();
    }

    void Update() {
		Vector3	localPosition;

		localPosition = new	Vector3(transform.localPosition.x,transform.localPosition.y,transform.localPosition.z);
		
		m_StopTime += Time.deltaTime;
		if( m_StopTime > 1.0f ) {
			localPosition.y -= 100f*Time.deltaTime;
			transform.localPosition = localPosition;
			
			if( m_FadeOutDeltaTime < 1.0f ) {
				m_FadeOutDeltaTime += Time.deltaTime;
				// The fade spans 1 s; half a second in, alpha is 1 - sin(π/4) ≈ 0.29.
				float angle =  m_FadeOutDeltaTime/1.0f *0.5f*3.1415926f;
				m_CurrColor.a = 1.0f - Mathf.Sin(angle);
			}else{
				m_CurrColor.a = 0.0f;
				m_FadeOutDeltaTime = 0;
			}
			m_ComboScoreText.color = m_CurrColor;
		}
	}	
}
