/*
 * One button look: an atlas element found by name, or a standalone texture used when atlas is
 * null.
 */
using UnityEngine;

[System.Serializable]
public class SpriteInfo {
	public string name;
	public string textureGUID;
	public exAtlas atlas;
	public Texture singleTexture;
}
