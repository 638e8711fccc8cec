/*
 * Implements BravoText on top of an ex2D sprite font. Text, scale and size go straight to the
 * exSpriteFont, and text and scale changes rebuild the mesh, so a measurement taken right
 * afterward sees the change.
 */
using UnityEngine;

[AddComponentMenu("Bravo/Text/BravoText For ex2D")]
[RequireComponent(typeof(exSpriteFont))]
public class BravoTextEx2D : BravoText
{
	private exSpriteFont ex2dTextComponent;

	protected override void SetTextWithoutUpdateScale(string _newText) {
		GetTextComponent().text = _newText;
		GetTextComponent().ForceUpdateMesh(GetTextComponent().meshFilter.sharedMesh);
	}


	public override string GetText() {
		string text = GetTextComponent().text;
		// In the editor, localizable multiline text gives back its newlines as underscores, so the
		// base class wrap splits words on them there.
		if(multiline && localizable && !Application.isPlaying && !IsInTestMode()) text = text.Replace("\n", "_");
		return text;
	}
	
	protected override Vector2 GetSize()  {
		float boundx;
		float boundy;
		float centerx;
		float centery;
		float[] stub1;
		float[] stub2;
		
		// The bounds are doubled and multiplied by the world scale, which gives the size BravoText
		// compares against its box.
		GetTextComponent().CalculateSize(out stub1, out stub2, out boundx, out boundy, out centerx, out centery);
		
		return new Vector2(boundx * 2 * transform.lossyScale.x, boundy * 2 * transform.lossyScale.y);
		
	}
	
	protected override Vector2 GetOffset()  {
		float boundx;
		float boundy;
		float centerx;
		float centery;
		float[] stub1;
		float[] stub2;
		
		GetTextComponent().CalculateSize(out stub1, out stub2, out boundx, out boundy, out centerx, out centery);
		
		return new Vector2(centerx,centery);
	}
	
	protected override void SetScale(float _xscale, float _yscale)  {
		GetTextComponent().scale = new Vector2(_xscale, _yscale);
		GetTextComponent().ForceUpdateMesh(GetTextComponent().meshFilter.sharedMesh);
	}
	
	public override Vector2 GetScale()  {
		return GetTextComponent().scale;
	}
	/// <summary>
	/// Unlike SetScale, this does not rebuild the mesh; the next SetScale or text change does that.
	/// </summary>
	protected override void ResetScale() {
		GetTextComponent().scale = Vector2.one;
	}
	
	public override void SetMultiLine(bool _isMultiline)  {
		multiline = _isMultiline;
		GetTextComponent().useMultiline = _isMultiline;
		// Multiline text is drawn at maxScale, because wrapping rather than shrinking fits it to
		// the box.
		if(_isMultiline)
			GetTextComponent().scale = maxScale;	
	}
	
	/// <summary>
	/// Looked up lazily, so it works even when the base Awake calls GetText, and then cached to
	/// avoid repeated lookups.
	/// </summary>
	public exSpriteFont GetTextComponent() {
		if(ex2dTextComponent == null) {
			ex2dTextComponent = GetComponent<exSpriteFont>();
		}
		return ex2dTextComponent;
	}
	
}
