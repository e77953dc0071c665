using UnityEngine;
using System.Collections;

public class Button : MonoBehaviour {
	public bool isToggle = false; // is the button a toggle button?

	public exSpriteFont label;

	public bool isActive = true; // is the button active? only when active buttons can be pressed
	public bool isEnable = true; 

	private bool canToggle = true; 

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
			
	}

	/// <summary>
	/// Returns true when the press was handled, false when the button is disabled or hidden.
	/// </summary>
	public bool clickAction( ) {
		if ( isEnable && renderer.enabled ) {
			// A toggle press inside the 0.2 second lockout falls through to the punch effect
			// instead of flipping.
			if ( isToggle && canToggle ) {
				// change the status of the button
				setActive(!isActive);
				StartCoroutine(toggleDelay());
			}
			else {
				// shake the effect
				iTween.PunchScale(this.gameObject, iTween.Hash(
					"amount", new Vector3(0.1f, 0.1f, 0.0f), 
					"time", 0.3f
					));
			}

			if ( GetComponent<AudioSource>() != null ) {
				GetComponent<AudioSource>().Play();
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Keeps the tint and any checkbox on the same GameObject in step with isActive.
	/// </summary>
	public void setActive( bool pIsActive ) {
		this.isActive = pIsActive;
		changeActiveColor();
		ButtonCheckBox lCheckBox = GetComponent<ButtonCheckBox>();
		if ( lCheckBox != null ) {
			lCheckBox.setChecked(isActive);
		}
	}

	public bool isActivated() {
		return isActive;
	}


	// can be overriden
	protected virtual void changeActiveColor() {
		exSprite lSprite = GetComponent<exSprite>();
		if ( lSprite != null ) {
				if ( isActive ) {
					lSprite.color = new Color(1.0f,1.0f,1.0f);
				}
				else {
					lSprite.color = new Color(0.5f,0.5f,0.5f);
				}
		}
	}

	/** Prevent toggle from being called too quick in a row **/
	IEnumerator toggleDelay() {
		canToggle = false;
		yield return new WaitForSeconds(0.2f);
		canToggle = true;
	}
}
