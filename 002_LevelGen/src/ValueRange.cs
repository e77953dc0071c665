using UnityEngine;

/// <summary>
/// A range of floats; min may be above max.
/// </summary>
public class ValueRange {

	public float min, max;
	bool hasValue;
	float value;

	public ValueRange(float min, float max) {
		this.min = min;
		this.max = max;
	}

	/// <summary>
	/// A new random value between min and max on each call.
	/// </summary>
	public float GetFloatRandom() {
		return Random.Range(min, max);
	}

	/// <summary>
	/// The range's own value: drawn once between min and max, then the same on every call.
	/// </summary>
	public float GetFloatValue() {
		if (!hasValue) {
			value = GetFloatRandom();
			hasValue = true;
		}
		return value;
	}
}
