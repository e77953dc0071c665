/*
 * Animates an on-screen integer toward a target set by setText, taking one step per FixedUpdate
 * once delay has run out. The number can be prefixed with a plus sign, and a sound plays on each
 * rise. setTextDirect jumps straight to a value.
 */
using UnityEngine;

public class IncrementalText : MonoBehaviour {

	private exSpriteFont ex2dText;
	public float delay = 0.01f;
	private float timer;
	private int currentValue;
	private int valueToReach;
	private int valueToAdd = 1;
	public bool displayPlus;

	public AudioSource sound;
	public bool audioWait;

	// Use this for initialization
	void Start () {
	
		ex2dText = gameObject.GetComponent<exSpriteFont> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void FixedUpdate()
	{
		if (timer > 0)
		{
			timer -= Time.deltaTime;
		}
		else
		{	
			if(valueToReach != currentValue)
			{
				// Each step is a tenth of the remaining gap, so 0 to 100 goes 10, 19, 27 and slows
				// down, finishing in steps of 1 once the gap is 10 or less. A step never passes
				// the target.
				if(Mathf.Abs(currentValue - valueToReach) > 10)
				{
					valueToAdd = Mathf.Abs(currentValue - valueToReach) / 10;
				}
				else
				{
					valueToAdd = 1;
				}


				if (valueToReach > currentValue)
				{
					currentValue += valueToAdd;
					ex2dText.text = (displayPlus) ? "+ " + currentValue.ToString() : currentValue.ToString();
					
					if(sound != null)
					{
						if(!audioWait || (audioWait && !sound.isPlaying))
						{
							sound.Play();
						}
					}
						
				}
				else if(valueToReach < currentValue)
				{
					currentValue -= valueToAdd;
					
					ex2dText.text = (displayPlus) ? "+ " + currentValue.ToString() : currentValue.ToString();
				}
				timer = delay;
			}
		}
	}

	public void setText(int pValue)
	{
		valueToReach = pValue;
	}

	public void setTextDirect(int pValue)
	{
		currentValue = pValue;
		valueToReach = pValue;
		if(ex2dText == null) ex2dText = gameObject.GetComponent<exSpriteFont> ();
		ex2dText.text = displayPlus ? "+ " + currentValue.ToString() : currentValue.ToString();
	}

	public bool isSuperiorToZero()
	{
		return (currentValue > 0);
	}

}
