// Stand-in for the ex2D sprite plugin: sprite components that hold the values set on them
// (atlas and sprite index, text, colours, width/height, scale); nothing is drawn. A sprite's
// MeshRenderer is added with it, as the plugin requires one. Changing an exSpriteFont's text
// traces "text: OBJECTNAME: TEXT".
using System.Collections.Generic;
using UnityEngine;

// The game imports these namespaces; a namespace of another assembly is seen only through a
// public type, so each holds one empty marker class.
namespace ex2D { public static class exNamespace { } }
namespace ex2D.Detail { public static class exNamespace { } }

/// <summary>An atlas: its sprites' names, the index of each being its place in the list.</summary>
public class exAtlas : UnityEngine.Object {
	public List<string> names = new List<string>();

	public exAtlas() { }

	public exAtlas(params string[] spriteNames) {
		names.AddRange(spriteNames);
	}

	/// <summary>The index of the named sprite, -1 if the atlas has none by that name.</summary>
	public int GetIndexByName(string name) {
		return names.IndexOf(name);
	}
}

/// <summary>A bitmap font: only its line height is read.</summary>
public class exBitmapFont : UnityEngine.Object {
	public int lineHeight = 32;
}

[RequireComponent(typeof(MeshRenderer))]
public class exSpriteBase : MonoBehaviour {
	public float width = 100f;
	public float height = 100f;
	public Vector2 scale = Vector2.one;
	public Color color = Color.white;
}

public class exSprite : exSpriteBase {
	public exAtlas atlas;
	public int index = -1;

	public void SetSprite(exAtlas atlas, int index, bool useTextureOffset = true) {
		this.atlas = atlas;
		this.index = index;
	}
}

public class exSpriteBorder : exSpriteBase {
}

public class exSpriteFont : exSpriteBase {
	public exBitmapFont fontInfo = new exBitmapFont();
	public Color topColor = Color.white;
	public Color botColor = Color.white;
	public Color outlineColor = Color.black;

	[SerializeField]
	string _text = "";

	public string text {
		get { return _text; }
		set {
			// Traced when it changes: some labels (the puzzle's timer) are set on every fixed step.
			if (_text != value) Engine.Log("text: " + name + ": " + value);
			_text = value;
		}
	}
}
