// Stand-in for the ex2D sprite plug-in (exPlane, exSprite, exSpriteFont, exSpriteBorder, exSpriteAnimation, exAtlas, exGUIBorder, exClipping): state only, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The base of the sprites. ForceUpdateMesh writes the plane's box (its size placed by anchor) into the mesh, so renderer.bounds measures it.</summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class exPlane : MonoBehaviour
{
	public enum Anchor { UPPER_LEFT, UPPER_CENTER, UPPER_RIGHT, MIDDLE_LEFT, MIDDLE_CENTER, MIDDLE_RIGHT, LOWER_LEFT, LOWER_CENTER, LOWER_RIGHT }

	public Anchor anchor = Anchor.MIDDLE_CENTER;
	public float width, height;
	public Vector2 scale = Vector2.one;

	public MeshFilter meshFilter
	{
		get
		{
			MeshFilter f = GetComponent<MeshFilter>();
			if (f.sharedMesh == null) f.sharedMesh = new Mesh();
			return f;
		}
	}

	protected virtual Vector2 Size() { return new Vector2(width, height); }

	/// <summary>The box's centre from the pivot: a left anchor puts the box right of the pivot, an upper one below it.</summary>
	protected Vector2 Center(Vector2 size)
	{
		int a = (int)anchor;
		return new Vector2((1 - a % 3) * size.x / 2f, (a / 3 - 1) * size.y / 2f);
	}

	public void ForceUpdateMesh(Mesh mesh)
	{
		Vector2 s = Size(), c = Center(s);
		mesh.vertices = new[] { new Vector3(c.x - s.x / 2f, c.y - s.y / 2f, 0f), new Vector3(c.x + s.x / 2f, c.y + s.y / 2f, 0f) };
	}
}

public class exSprite : exPlane
{
	public exAtlas atlas;
	public int index;
	public bool useAtlas;
	public string textureGUID;
	public Color color = Color.white;

	/// <summary>Shows the atlas element at index. Sizes are not tracked, so resize changes nothing.</summary>
	public void SetSprite(exAtlas atlas, int index, bool resize)
	{
		this.atlas = atlas;
		this.index = index;
		useAtlas = true;
	}
}

public class exSpriteBorder : exPlane
{
	public exAtlas atlas;
	public int index;
	public bool useAtlas;
	public exGUIBorder guiBorder;

	public void SetBorder(exGUIBorder border, exAtlas atlas, int index)
	{
		guiBorder = border;
		this.atlas = atlas;
		this.index = index;
		useAtlas = true;
	}

	public void UpdateMesh(Mesh mesh) { ForceUpdateMesh(mesh); }
}

/// <summary>Text measured plainly: a glyph is 0.5 × scale.x wide and a line 1 × scale.y high (as TextMesh at its defaults).</summary>
public class exSpriteFont : exPlane
{
	const float GlyphWidth = 0.5f, LineHeight = 1f;

	public string text = "";
	public bool useMultiline;
	public Color topColor = Color.white, botColor = Color.white;

	string[] Lines() { return (text ?? "").Split('\n'); }

	protected override Vector2 Size()
	{
		string[] lines = Lines();
		int longest = 0;
		foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
		return new Vector2(longest * GlyphWidth * scale.x, lines.Length * LineHeight * scale.y);
	}

	/// <summary>Each line's width and its top's distance below the text's top; the half width and half height; the box's centre from the pivot.</summary>
	public void CalculateSize(out float[] lineWidths, out float[] lineTops, out float boundX, out float boundY, out float centerX, out float centerY)
	{
		string[] lines = Lines();
		lineWidths = new float[lines.Length];
		lineTops = new float[lines.Length];
		for (int i = 0; i < lines.Length; i++)
		{
			lineWidths[i] = lines[i].Length * GlyphWidth * scale.x;
			lineTops[i] = i * LineHeight * scale.y;
		}
		Vector2 s = Size(), c = Center(s);
		boundX = s.x / 2f;
		boundY = s.y / 2f;
		centerX = c.x;
		centerY = c.y;
	}
}

public class exSpriteAnimation : MonoBehaviour
{
	/// <summary>The playing animation's name, null when stopped.</summary>
	public string playing { get; private set; }

	public void Play(string name) { playing = name; }
	public void Stop() { playing = null; }
}

[Serializable]
public class exAtlas
{
	[Serializable]
	public class Element { public string name; }

	public Element[] elements = new Element[0];

	public int GetIndexByName(string name) { return Array.FindIndex(elements, e => e.name == name); }
}

/// <summary>A named border layout; the stand-in draws none, so it has no other settings.</summary>
[Serializable]
public class exGUIBorder
{
	public string name = string.Empty;
}

public class exClipping : MonoBehaviour
{
	public List<exPlane> planes = new List<exPlane>();

	public void AddPlane(exPlane plane) { planes.Add(plane); }
}
