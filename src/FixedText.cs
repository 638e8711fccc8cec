/*
 * Base class for labels that fit their text into drawableZone, measured in the label's own
 * unscaled units. setText stores the source string, writes it through the subclass's
 * setInternalText and then calls updateScale. With a zero width the text is shown as given. With a
 * resize flag set, the transform is shrunk until the measured bounds fit. Otherwise the words are
 * wrapped by writing each trial line into the label and measuring it. getLocalBounding takes every
 * measurement by briefly detaching and resetting the transform.
 */
using UnityEngine;

public abstract class FixedText : MonoBehaviour {

	// Variable con la posicion
	public bool					resizeTextWidth 	= false;
	public bool					resizeTextHeight 	= false;
	/// <summary>
	/// Width and height limits. A zero x turns all fitting off, and y is only read in resize mode.
	/// </summary>
	public Vector2				drawableZone		= Vector2.zero;

	/// <summary>
	/// The unwrapped source text. updateScale always rebuilds the shown text from this string, so
	/// wrapped output with its inserted line breaks is never wrapped a second time.
	/// </summary>
	public string 				text;
	public bool keepAspectRatio = true;

	public enum ANCHOR {
		UPPER_LEFT = 0,     UPPER_CENTER,  UPPER_RIGHT,
		MIDDLE_LEFT,		MIDDLE_CENTER,  MIDDLE_RIGHT,
		LOWER_LEFT,			LOWER_CENTER,  LOWER_RIGHT,
	}

	protected abstract ANCHOR getAnchor();
	protected abstract void setInternalText( string text );

	public void setText( string _text)
	{
		text = _text;
		setInternalText( _text );
		updateScale();
	}

	/// <summary>
	/// Leaves the measured string shown in the label as a side effect. updateScale overwrites it
	/// with the final text once wrapping is done.
	/// </summary>
	protected float getWordLenghtInPixels( string text )
	{
		// Set new text
		setInternalText(text);

		// Get new bounds
		Vector3	localBounding = getLocalBounding();

		return localBounding.x;
	}

	/// <summary>
	/// Unparenting and resetting rotation, position and scale makes the world-aligned
	/// renderer.bounds equal the label's own unscaled size. The parent is restored first so that
	/// the saved local values are applied relative to it again.
	/// </summary>
	protected Vector3 getLocalBounding()
	{
		// Save current data
		Quaternion savedRotation = transform.localRotation;
		Vector3 savedPosition = transform.localPosition;
		Vector3 savedScale = transform.localScale;
		Transform savedParent	= transform.parent;
		
		// Reset current item
		transform.parent = null;
		transform.rotation = Quaternion.identity;
		transform.position = Vector3.zero;
		transform.localScale = Vector3.one;
		
		// Get new bounds
		Vector3	localBounding = renderer.bounds.size;
		
		// Restore
		transform.parent = savedParent;
		transform.localRotation = savedRotation;
		transform.localPosition = savedPosition;
		transform.localScale = savedScale;

		return localBounding;
	}

	void OnDrawGizmosSelected()
	{
		// A box is drawn only when a width is set.
		if( drawableZone.x != 0 )
		{
			Vector3 boundsGizmosSize = new Vector3( drawableZone.x, drawableZone.y, 0);
			Vector3 boundsGizmosCenter = Vector3.zero;

			// Obtener la posicion relativa en X
			ANCHOR anchor = getAnchor();
			// The centre offset is a fraction of the box size, so the box extends away from the
			// anchor. For example, a right anchor with width 4 gives centre x = -2, and the box
			// spans -4 to 0, to the left of the pivot.
			if( anchor == ANCHOR.UPPER_RIGHT || anchor == ANCHOR.MIDDLE_RIGHT || anchor == ANCHOR.LOWER_RIGHT ) {
				boundsGizmosCenter.x = -0.5f;
			} else if( anchor == ANCHOR.UPPER_LEFT || anchor == ANCHOR.MIDDLE_LEFT || anchor == ANCHOR.LOWER_LEFT ) {
				boundsGizmosCenter.x = 0.5f;
			}

			// Obtener la posicion relativa en Y
			if( anchor == ANCHOR.UPPER_RIGHT || anchor == ANCHOR.UPPER_CENTER || anchor == ANCHOR.UPPER_LEFT ) {
				boundsGizmosCenter.y = -0.5f;
			} else if( anchor == ANCHOR.LOWER_RIGHT || anchor == ANCHOR.LOWER_CENTER || anchor == ANCHOR.LOWER_LEFT ) {
				// The centre starts at zero, so += acts here like an assignment. A lower anchor
				// places the box above the pivot.
				boundsGizmosCenter.y += 0.5f;
			}

			// Modificar la escala del gObject
			if( resizeTextWidth || resizeTextHeight ) {
				// Resets the real transform scale so the box is drawn unscaled. The updateScale
				// call below then recomputes the scale.
				transform.localScale = Vector3.one;
			} else {
				// Wrap mode never limits height, so a very tall box shows that only the width
				// constrains the text.
				boundsGizmosSize.y = 100000;
			}

			// Para resizear, calcular los limisted box
			Gizmos.color = Color.red;
			Gizmos.matrix = this.renderer.localToWorldMatrix;
			Gizmos.DrawWireCube( Vector3.Scale(boundsGizmosSize, boundsGizmosCenter), boundsGizmosSize);
			Gizmos.matrix = Matrix4x4.identity;

			// Update the scale
			updateScale();
		}
	}

	public void updateScale()
	{
		// Esto trunca el texto e inserta los \n
		if( drawableZone.x != 0 ) {

			if( resizeTextWidth || resizeTextHeight ) {
				// Set the given text
				setInternalText(text);

				// Get new bounds
				Vector3	localBounding = getLocalBounding();

				// Set width/height
				float widthRatio = 1.0f;
				float heightRatio = 1.0f;

				// Update width
				if( localBounding.x > drawableZone.x && resizeTextWidth ) {
					if( localBounding.x != 0 ) {
						widthRatio = drawableZone.x / localBounding.x;
					}
				}

				// Update height
				if( localBounding.y > drawableZone.y && resizeTextHeight ) {
					if( localBounding.y != 0 ) {
						heightRatio = drawableZone.y / localBounding.y;
					}
				}

				// If the keep aspect ratio is true, assign the lowest value ( so nothing gets outside the draw zone)
				if( keepAspectRatio && widthRatio != heightRatio ) {
					// Both axes take the smaller ratio. For example, width 0.5 and height 1 both
					// become 0.5, so neither side overflows.
					heightRatio = widthRatio = System.Math.Min (widthRatio,heightRatio);
				}

				// Assign new scale
				transform.localScale = new Vector3( widthRatio, heightRatio, 0);
			} else {

				// Check each character where the new line must be introduced
				string[] words 		= text.Split(' ');
				string finalLines 	= string.Empty;
				string lineString	= string.Empty;

				foreach( string word in words ) {
					// Prepare current line adding the next word
					float lineLenght = getWordLenghtInPixels(lineString+" "+word);

					// Trace with a zone width of 10, 4-unit words and 1-unit spaces for "aa bb
					// cc": " aa"=5 fits, "aa bb"=9 fits, "aa bb cc"=14 overflows, so "aa bb\n" is
					// flushed and "cc" starts the next line. A word too wide for an empty line stays
					// on it.
					if( lineLenght > drawableZone.x && lineString != string.Empty ) {
						// Add the current line to the final result
						finalLines 	= finalLines + lineString+"\n";
						// Start a new line with the current word
						lineString 	= word;
					} else {
						lineString	= (lineString != string.Empty ? lineString+" "+word : word);
					}
				}

				// Add the las line
				if(lineString != string.Empty ) {
					// Every line ends with a newline, including the last, so the result always has
					// a trailing line break. For the trace above it is "aa bb\ncc\n".
					finalLines = finalLines + lineString+"\n";
				}

				// Replaces the last trial string left in the label by the measuring step.
				setInternalText(finalLines);
			}
		} else {
			// With no width set, the text is shown unchanged and the scale is left alone.
			setInternalText(text);
		}
	}
}
