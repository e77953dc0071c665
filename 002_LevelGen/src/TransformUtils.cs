using UnityEngine;

/** Class with static methods, use to factorize the most common function in the different scripts **/
public static class TransformUtils {

	/** Function which enables or disables the renderer of pTransform and of its direct children **/ 
	public static void setDisplay( this Transform pTransform, bool pValue )
	{
		pTransform.renderer.enabled = pValue;
		foreach( Transform lChild in pTransform ) {
			lChild.renderer.enabled = pValue;
			// A PaintMessage child also has its display flag kept in step with its renderer.
			if ( lChild.GetComponent<PaintMessage>() != null ) {
				lChild.GetComponent<PaintMessage>().mustBeDisplayed = pValue;
			}
		}
	}

}
