/*
 * Plays three short position shakes as coroutines: a small sideways shake, a small vertical shake,
 * and a larger sideways shake of a whole object. Each public method stops its own running shake
 * before starting a new one, so repeated calls restart the shake rather than stack. The small
 * shakes snap their axis back to 0 at the end, while ShakeObject returns x to where it started.
 */
using UnityEngine;
using System.Collections;

public class CardShake : MonoBehaviour
{
	public float duration;
	
	private float posX;
	
	// The shakes started last, kept so that a new call stops the one still running.
	private IEnumerator shake;
	private IEnumerator shakeUp;
	private IEnumerator shakeObj;
	
	public void ShakeCard()
	{
		if (shake != null)
		{
			this.StopCoroutine( shake );
		}
		shake = Shake();
		this.StartCoroutine( shake );
	}
	
	private IEnumerator Shake()
	{
		float time = 0f;
		int flip = -1;
		
		while(time <= 0.4f)
		{
			float distance = 0.02f;
			time += Time.deltaTime;
			
			Vector3 localPosition = transform.localPosition;
			// The step is applied before flip is updated, so the direction chosen on one step
			// moves the card on the next. At 0.02 s per step that is about five steps left, ten
			// right and five left, which roughly cancel out.
			localPosition.x += distance*flip;
			transform.localPosition = localPosition;
			
			if(time <= 0.1f)
			{
				flip = -1;
			}
			else if (time <= 0.3f)
			{
				flip = 1;
			}
			else if(time <= 0.4f)
			{
				flip = -1;
			}
			
			yield return new WaitForFixedUpdate();
		}
		
		transform.localPosition = new Vector3(0f, transform.localPosition.y, transform.localPosition.z);
	}
	
	public void ShakeUpCard()
	{
		if (shakeUp != null)
		{
			this.StopCoroutine( shakeUp );
		}
		shakeUp = ShakeUp();
		this.StartCoroutine( shakeUp );
	}
	
	private IEnumerator ShakeUp()
	{
		float time = 0f;
		int flip = -1;
		
		while(time <= 0.4f)
		{
			float distance = 0.02f;
			time += Time.deltaTime;
			
			Vector3 localPosition = transform.localPosition;
			// Same pattern as Shake, but along y.
			localPosition.y += distance*flip;
			transform.localPosition = localPosition;
			
			if(time <= 0.1f)
			{
				flip = -1;
			}
			else if (time <= 0.3f)
			{
				flip = 1;
			}
			else if(time <= 0.4f)
			{
				flip = -1;
			}
			
			yield return new WaitForFixedUpdate();
		}
		
		transform.localPosition = new Vector3(transform.localPosition.x, 0f, transform.localPosition.z);
	}
	
	
	public void ShakeObject()
	{
		// The starting x is saved here and restored at the end, unlike the other shakes, which
		// reset to 0. A call during a shake keeps the x saved when that shake began.
		if (shakeObj != null)
		{
			this.StopCoroutine( shakeObj );
		}
		else
		{
			posX = transform.localPosition.x;
		}
		shakeObj = ShakeObj();
		this.StartCoroutine( shakeObj );
	}
	
	private IEnumerator ShakeObj()
	{
		float time = 0f;
		int flip = -1;
		
		while(time <= 1.2f)
		{
			float distance = 2f;
			time += Time.deltaTime;
			
			Vector3 localPosition = transform.localPosition;
			// Each step moves 2 units, reversing every 0.2 s across six phases for 1.2 s in all.
			localPosition.x += distance*flip;
			transform.localPosition = localPosition;
			
			if(time <= 0.2f)
			{
				flip = 1;
			}
			else if (time <= 0.4f)
			{
				flip = -1;
			}
			else if(time <= 0.6f)
			{
				flip = 1;
			}
			else if (time <= 0.8f)
			{
				flip = -1;
			}
			else if(time <= 1.0f)
			{
				flip = 1;
			}		
			else if (time <= 1.2f)
			{
				flip = -1;
			}
			
			yield return new WaitForFixedUpdate();
		}
		
		transform.localPosition = new Vector3(posX, transform.localPosition.y, transform.localPosition.z);
		// Clearing the field lets the next ShakeObject call save a fresh starting x.
		shakeObj = null;
	}
}
