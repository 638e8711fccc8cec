/*
 * Connects FixedText to an ex2D exSpriteFont by mapping the font's anchor onto FixedText.ANCHOR
 * and writing text into the font. It rebuilds the mesh at once, so FixedText's bounds measurement
 * sees the new text. Both overrides look up the component themselves when Awake has not yet cached
 * it.
 */
using UnityEngine;

[RequireComponent(typeof(exSpriteFont))]
public class FixedSpriteFont : FixedText {
	exSpriteFont cachedText;

	void Awake()
	{
		cachedText = GetComponent<exSpriteFont>();
	}

	protected override ANCHOR getAnchor ()
	{
		if( cachedText == null ) {
			cachedText = GetComponent<exSpriteFont>();
		}
		switch( cachedText.anchor )
		{
		case exPlane.Anchor.UPPER_LEFT:		return ANCHOR.UPPER_LEFT;
		case exPlane.Anchor.UPPER_CENTER:	return ANCHOR.UPPER_CENTER;
		case exPlane.Anchor.UPPER_RIGHT:	return ANCHOR.UPPER_RIGHT;
		case exPlane.Anchor.MIDDLE_LEFT:	return ANCHOR.MIDDLE_LEFT;
		case exPlane.Anchor.MIDDLE_CENTER:	return ANCHOR.MIDDLE_CENTER;
		case exPlane.Anchor.MIDDLE_RIGHT:	return ANCHOR.MIDDLE_RIGHT;
		case exPlane.Anchor.LOWER_LEFT:		return ANCHOR.LOWER_LEFT;
		case exPlane.Anchor.LOWER_CENTER:	return ANCHOR.LOWER_CENTER;
		case exPlane.Anchor.LOWER_RIGHT:	return ANCHOR.LOWER_RIGHT;
		}

		// Reached only for an anchor value outside the nine listed members, which falls back to
		// LOWER_RIGHT.
		return ANCHOR.LOWER_RIGHT;
	}
	protected override void setInternalText( string text ) {
		if( cachedText == null ) {
			cachedText = GetComponent<exSpriteFont>();
		}
		cachedText.text = text;
		// The mesh must be rebuilt here, or renderer.bounds in getLocalBounding would still
		// measure the previous string.
		cachedText.ForceUpdateMesh(cachedText.meshFilter.sharedMesh);
	}
}
