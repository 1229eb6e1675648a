/*
 * Counts a Text label from one number to another over roughly a given duration. It changes the
 * shown value by a fixed step once per frame and finishes on the exact target.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class AnimateLabel : MonoBehaviour {
	
	private Text label;
	private int currentAmount;
	private long endAmount;
	private int increaseStep;
	
	void Start () {
		label = GetComponent<Text>();
	}
	
	/// <summary>
	/// Does nothing before Start has cached the Text, or while the label is inactive.
	/// </summary>
	public void Animate(long endAmount, int startAmount=0, float duration=0.4f, float delay=0f){
		
		if(label!=null && label.isActiveAndEnabled)
		{		
			this.endAmount=endAmount;
			currentAmount=startAmount;
			label.text = startAmount.ToString();
		
			var fps = 60.0f;
			double count = duration*fps;
		
			if(endAmount>currentAmount){
				// The step assumes 60 frames per second: 0 to 1000 over 0.4s gives 24 frames and a
				// step of 41, raised to at least 1.
				increaseStep=(int)((endAmount-currentAmount)/count);
				increaseStep = increaseStep>0?increaseStep:1;
			
				StartCoroutine(AnimateLabelUp(delay));
			} else {
				// Equal amounts land here: the step becomes 1, the down loop exits at once, and
				// endAmount is shown.
				increaseStep=(int)((currentAmount-endAmount)/count);
				increaseStep = increaseStep>0?increaseStep:1;
			
				StartCoroutine(AnimateLabelDown(delay));
			}
		
		}
	}
	
	private IEnumerator AnimateLabelUp(float delay=0f){

		if(delay>0){
			yield return new WaitForSeconds(delay);
		}
		
		while(currentAmount+increaseStep<endAmount){
			currentAmount+=increaseStep;
			label.text = ""+currentAmount;	
			yield return null;
		}
		label.text = ""+endAmount;
		
	}
	
	private IEnumerator AnimateLabelDown(float delay=0f){

		if(delay>0){
			yield return new WaitForSeconds(delay);
		}
		
		while(currentAmount-increaseStep>endAmount){
			currentAmount-=increaseStep;
			label.text = ""+currentAmount;	
			yield return null;
		}
		label.text = ""+endAmount;
		
	}
}
