/*
 * Connects FixedText to Unity's TextMesh by mapping TextAnchor onto FixedText.ANCHOR and assigning
 * the text directly, leaving mesh updates to TextMesh. Both overrides fetch the component
 * themselves when Awake has not yet cached it.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class FixedTextMesh : FixedText {
	TextMesh cachedText;
	protected override ANCHOR getAnchor ()
	{
		if( cachedText == null ) {
			cachedText = GetComponent<TextMesh>();
		}
		switch( cachedText.anchor )
		{
		case TextAnchor.UpperLeft:		return ANCHOR.UPPER_LEFT;
		case TextAnchor.UpperCenter:	return ANCHOR.UPPER_CENTER;
		case TextAnchor.UpperRight:		return ANCHOR.UPPER_RIGHT;
		case TextAnchor.MiddleLeft:		return ANCHOR.MIDDLE_LEFT;
		case TextAnchor.MiddleCenter:	return ANCHOR.MIDDLE_CENTER;
		case TextAnchor.MiddleRight:	return ANCHOR.MIDDLE_RIGHT;
		case TextAnchor.LowerLeft:		return ANCHOR.LOWER_LEFT;
		case TextAnchor.LowerCenter:	return ANCHOR.LOWER_CENTER;
		case TextAnchor.LowerRight:		return ANCHOR.LOWER_RIGHT;
		}
		
		// Reached only for a value outside the nine TextAnchor members.
		return ANCHOR.LOWER_RIGHT;
	}
	protected override void setInternalText( string text ) {
		if( cachedText == null ) {
			cachedText = GetComponent<TextMesh>();
		}
		cachedText.text = text;
	}
	void Awake()
	{
		cachedText = GetComponent<TextMesh>();
	}
}
