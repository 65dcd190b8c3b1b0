/*
 * Animates a card turning over by driving its x scale along scaleCurve. Once the flip is half
 * done, it swaps in the new face through the CardModel on the same object.
 */
using UnityEngine;
using System.Collections;

public class CardFlipper : MonoBehaviour 
{
	public AnimationCurve scaleCurve;
	public float duration = 0.5f;
	
	private CardModel cardModel;
	// The flip started last, kept so that a new flip stops the one still running.
	private IEnumerator flip;
	
	
	void Awake()
	{
		cardModel = this.GetComponent<CardModel>();
	}
	
	public void FlipCard(int cardIndex)
	{
		if (flip != null)
		{
			this.StopCoroutine( flip );
		}
		flip = Flip(cardIndex);
		this.StartCoroutine( flip );
	}
	
	private IEnumerator Flip(int cardIndex)
	{
		float time = 0f;
		// time is normalised to 0–1, so a duration of 0.5 with 0.02 s frames adds 0.04 per step,
		// which takes about 25 steps.
		while(time <= 1f)
		{
			float scale = scaleCurve.Evaluate(time);
			time += Time.deltaTime / duration;
			
			Vector3 localScale = transform.localScale;
			localScale.x = scale;
			transform.localScale = localScale;
			
			if(time >= 0.5f)
			{
				cardModel.cardIndex = cardIndex;
				cardModel.ToggleFace(true);
			}
			
			yield return new WaitForFixedUpdate();
		}
		
		transform.localScale = new Vector3(1, 1, 1);
	}
}
