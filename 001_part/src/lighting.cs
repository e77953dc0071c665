/*
 * Declares an empty component with no fields or behaviour.
 */
using UnityEngine;
using System;

[Serializable]
public class lighting : MonoBehaviour {
}
