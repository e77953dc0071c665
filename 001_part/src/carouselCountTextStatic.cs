using UnityEngine;
using System;

/// <summary>
/// Shows the carousel's lap count on the same fading TextMesh as the lap time.
/// </summary>
[Serializable]
public class carouselCountTextStatic : lapTimeTextStatic {
	public virtual void FormatTime(int count) {
		Show(count.ToString());
	}
}
