/*
 * Shows a "N Combo Bonus!" label that drops from y=600, pauses, then drops again while fading, and
 * destroys itself two seconds after setup. SetComboEffectText must run before the fade phase,
 * because it caches the UILabel and base color that Update writes alpha into.
 */
using UnityEngine;

public class ComboEffect : MonoBehaviour 
{
	private float			m_StopTime;		
	private float			m_FadeOutDeltaTime;
	private UILabel			m_ComboEffectText;
	private Color			m_CurrColor;
	
	public void SetComboEffectText(int count)
    {
		Vector3	localSetPosition;
        
        localSetPosition = new	Vector3(0,600.0f,0);
        transform.localScale	= Vector3.one;
        transform.localPosition	= localSetPosition;
        Destroy(gameObject,2.0f);

        m_ComboEffectText = GetComponent<UILabel>();
        m_CurrColor = m_ComboEffectText.color;

        m_ComboEffectText.text = count.ToString() + " Combo Bonus!";
    }

    void Update() {
		Vector3	localPosition;

		localPosition = new	Vector3(transform.localPosition.x,transform.localPosition.y,transform.localPosition.z);
		
		m_StopTime += Time.deltaTime;

		// Falls at 1000 units per second until 0.6 s, holds still until 1.1 s, then falls and
		// fades.
		if( m_StopTime < 0.60f ) {
			localPosition.y -= 1000.0f*Time.deltaTime;
			transform.localPosition = localPosition;
		}
		else if( m_StopTime < 1.10f ) {
			transform.localPosition = localPosition;
		}
		else {
			localPosition.y -= 1000.0f*Time.deltaTime;
			transform.localPosition = localPosition;
			
			if( m_FadeOutDeltaTime < 1.50f ) {
				m_FadeOutDeltaTime += Time.deltaTime;
				// Alpha follows 1 minus the sine of a quarter turn spread over 1.5 s; 0.75 s into
				// the fade, alpha is 1 - sin(π/4) ≈ 0.29.
				float angle =  m_FadeOutDeltaTime/1.50f *0.5f*3.1415926f;
				m_CurrColor.a = 1.0f - Mathf.Sin(angle);
			}else{
				m_CurrColor.a = 0.0f;
                m_FadeOutDeltaTime = 0;
            }
            m_ComboEffectText.color = m_CurrColor;
        }
    }
}
