/*
 * Shows a localized poker-hand name just below the centre in per-hand colors, holds it for 1.5 s,
 * then slides it right while fading, and destroys it four seconds after setup. The hand index
 * passed to SetEffectText picks the localization key and one RGB entry from each color table; the
 * cached label and color are what Update's fade writes to.
 */
using UnityEngine;

public class PokerEffect : MonoBehaviour 
{
    private float			m_StopTime;		
    private float			m_FadeOutDeltaTime;
    private UILabel			m_EffectText;
    private Color			m_CurrColor;

    public void SetEffectText(int index)
    {
        // Keys in hand order, index 0 through 9; an index outside that range throws.
        string[] textKey =
        {
	        string.Empty,						// NONE
	        "onePair",							// ONE PAIR
	        "twoPair",							// TWO PAIR
	        "threeKind", 						// THREE OF A KIND
	        "straight", 						// STRAIGHT
	        "flush", 							// FLUSH
	        "fullHouse", 						// FULL HOUSE
	        "fourKind", 						// FOUR OF A KIND
	        "straightFlush", 					// STRAIGHT FLUSH
	        "royalStraightFlush"				// ROYAL STRAIGHT FLUSH
        };


        // Outline colors, stored flat as three floats (red, green, blue) per hand in the same
        // order as textKey, so the table holds 30 values.
        float[] backgroundColor =
        {
		    1.0f,								// NONE
	        1.0f,
	        1.0f,
	        45.0f / 255.0f,
            27.0f / 255.0f,
            27.0f / 255.0f,
            45.0f / 255.0f,
            27.0f / 255.0f,
            27.0f / 255.0f,
            45.0f / 255.0f,
            27.0f / 255.0f,
            27.0f / 255.0f,
            24.0f / 255.0f,
            27.0f / 255.0f,
            28.0f / 255.0f,
            45.0f / 255.0f,
            27.0f / 255.0f,
            27.0f / 255.0f,
            48.0f / 255.0f,
            24.0f / 255.0f,
            56.0f / 255.0f,
            45.0f / 255.0f,
            27.0f / 255.0f,
            27.0f / 255.0f,
            14.0f / 255.0f,
            12.0f / 255.0f,
            45.0f / 255.0f,
            45.0f / 255.0f,
            27.0f / 255.0f,
            27.0f / 255.0f
        };

        // Text colors, in the same flat three-per-hand layout as backgroundColor.
        float[] fontColor =
        {
            1.0f,                               // NONE
            1.0f,
            1.0f,
            1.0f,
            201.0f / 255.0f,
            97.0f / 255.0f,
            1.0f,
            201.0f / 255.0f,
            97.0f / 255.0f,
            1.0f,
            201.0f / 255.0f,
            97.0f / 255.0f,
            50.0f / 255.0f,
            193.0f / 255.0f,
            57.0f / 255.0f,
            1.0f,
            201.0f / 255.0f,
            97.0f / 255.0f,
            222.0f / 255.0f,
            110.0f / 255.0f,
            229.0f / 255.0f,
            1.0f,
            201.0f / 255.0f,
            97.0f / 255.0f,
            37.0f / 255.0f,
            140.0f / 255.0f,
            1.0f,
            1.0f,
            0 ,
            0
        };
		Vector3	           localSetPosition;
		int 			   colorIndex = 0;

		localSetPosition = new Vector3(0,-100.0f,0);
		transform.localScale = Vector3.one;
		transform.localPosition = localSetPosition;
		Destroy(gameObject,4.0f);
		// Start of this hand's triple in both color tables: index 4 gives colorIndex 12, reading
		// entries 12, 13 and 14.
		colorIndex = index*3;
		
		m_EffectText = GetComponent<UILabel>();
		m_EffectText.effectColor = new Color(backgroundColor[colorIndex], backgroundColor[colorIndex+1], backgroundColor[colorIndex+2]);
		m_EffectText.color = new Color(fontColor[colorIndex], fontColor[colorIndex+1], fontColor[colorIndex+2]);
		// Cached so Update can change only the alpha of the text color.
		m_CurrColor = m_EffectText.color;
		
		m_EffectText.text = Localization.Get(textKey[index]);
	}

    void Update() {
		Vector3 localPosition;

		localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y,transform.localPosition.z);

		m_StopTime += Time.deltaTime;
        
        // After 1.5 s the label moves right at 1000 units per second and fades until the 3 s mark.
        if (m_StopTime > 1.5f) {
			localPosition.x += 1000f*Time.deltaTime;
			transform.localPosition = localPosition;

			if( m_StopTime <= 3.0f ) {
				m_FadeOutDeltaTime += Time.deltaTime;
				// Fade time only counts from 1.5 s, so at the 3 s mark it is about 1.5, the angle
				// nears π/2 and alpha nears 0; past 3 s alpha is set to 0.
				float angle =  m_FadeOutDeltaTime/1.50f *0.5f*3.1415926f;
				m_CurrColor.a = 1.0f - Mathf.Sin(angle);
			}else{
				m_CurrColor.a = 0.0f;
				m_FadeOutDeltaTime = 0;
			}
            m_EffectText.color = m_CurrColor;
        }
    }
}
