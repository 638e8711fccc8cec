/*
 * Abstract base for text components that adds localization and fit-to-box sizing on top of a
 * concrete text renderer, which subclasses supply through the abstract members. Awake takes the
 * text set in the scene as the localization key and translates it. While enabled, a localizable
 * text listens for language changes and retranslates with its stored tags and values. Each public
 * SetText writes the text and then runs UpdateScale, which either shrinks a single-line text to
 * fit dimensions or rewraps a multiline text word by word. Measuring reuses the renderer itself by
 * briefly swapping in candidate strings.
 */
using System;
using UnityEngine;

public abstract class BravoText : MonoBehaviour
{
	public bool localizable;
	public bool fixedText;
	public bool multiline;
	public Vector2 dimensions;

	/// <summary>
	/// Holds the localization key, not the displayed text; Awake sets it from the initial text and
	/// SetKey replaces it.
	/// </summary>
	private string originalText;
	/// <summary>
	/// Tags and values for substitution in GetText; when tags are null, language changes use the
	/// plain translation.
	/// </summary>
	private string[] tags;
	private string[] values;
	
	/// <summary>
	/// When this is non-empty, IsInTestMode is true, and the multiline wrap then splits on spaces
	/// even in the editor.
	/// </summary>
	[HideInInspector] public string noManipulableText;


	protected abstract void SetTextWithoutUpdateScale (string _newText);
	public abstract string GetText ();
	protected abstract Vector2 GetSize();
	protected abstract Vector2 GetOffset();
	public abstract void SetMultiLine(bool _isMultiline);
	protected abstract void SetScale(float _xscale, float _yscale);
	public abstract Vector2 GetScale();
	protected abstract void ResetScale ();
	public bool keepAspectRatio = true;
	public Vector2 maxScale = Vector2.one;
	
	/// <summary>
	/// Awake runs before OnEnable, so the key is read from the scene text before any translation
	/// overwrites it.
	/// </summary>
	private void Awake(){
		noManipulableText = null;
		originalText = GetText();
		if(localizable) TranslateText();
		SetMultiLine(multiline);
	}
	
	/// <summary>
	/// Paired with OnDisable, so a disabled text misses language changes and does not retranslate
	/// when it is enabled again.
	/// </summary>
	private void OnEnable(){
		if(localizable){
			LocalizationManager.getInstance().onLanguageChanged += OnLanguageChanged;
		}
	}
	
	private void OnDisable(){
		if(localizable){
			LocalizationManager.getInstance().onLanguageChanged -= OnLanguageChanged;
		}
	}

	public void SetText (string _newText){
		SetTextWithoutUpdateScale(_newText);
		UpdateScale();
	}
	
	public void SetText (int _int){
		SetTextWithoutUpdateScale(_int.ToString());
		UpdateScale();
	}

	public void SetText (float _float){
		SetTextWithoutUpdateScale(_float.ToString());
		UpdateScale();
	}
	
	public void OnLanguageChanged(){
		if(tags == null){
			TranslateText();	
		}else{
			TranslateText(tags, values);
		}
	}

	private void TranslateText(){
		if(LocalizationManager.getInstance().hasLanguageLoaded()){
			// Goes through SetText rather than the raw setter, so the translated string is also
			// fitted to the box.
			SetText(LocalizationManager.getInstance().GetText(originalText));
		}else
			Debug.LogWarning("LocalizableFixedText.hasLanguageLoaded(): text '" + originalText + "' couldn't be find. Localization manager has no Language loaded");
	}
	
	private void TranslateText (string[] _tags, string[] _values){
		if(LocalizationManager.getInstance().hasLanguageLoaded()){
			SetText(LocalizationManager.getInstance().GetText(originalText, _tags, _values));
		}else
			Debug.LogWarning("LocalizableFixedText.hasLanguageLoaded(): text '" + originalText + "' couldn't be find. Localization manager has no Language loaded");
	}
	
	/// <summary>
	/// Clearing the tags makes later language changes use the plain translation for this key.
	/// </summary>
	public void SetKey(string _newKey){
		originalText = _newKey;
		tags = null;
		values = null;
		TranslateText();
	}
	
	public void SetKey(string _newKey, string[] _tags, string[] _values){
		originalText = _newKey;
		tags = _tags;
		values = _values;
		TranslateText(_tags, _values);
	}
	
	public string GetKey(){
		return originalText;	
	}

	/// <summary>
	/// If no box size is set yet, the current rendered size becomes the box that later texts are
	/// fitted to.
	/// </summary>
	public void ToggleFixedText(bool _isFixed){
		fixedText = _isFixed;
		if(dimensions.x == 0f || dimensions.y == 0f ){
			dimensions = GetSize();	
		}
	}

	/// <summary>
	/// Example with localScale 1: offset (-3, 2) and dimensions (10, 4) give dimX 10, and |-3| &lt;
	/// 5, so centerX = 5·(-1)·(-1) = 5; |2| &lt; 2 is false, so centerY = 2, which returns (5, 2,
	/// 0). A zero offset falls to the else branch and gives 0.
	/// </summary>
	public Vector3 GetLocalCenter(){
		Vector2 offset = GetOffset();
		
		float centerX = 0f;
		float centerY = 0f;
		
		float signX = Mathf.Sign(offset.x);
		float signY = Mathf.Sign(offset.y);
		
		float dimX = dimensions.x * transform.localScale.x;
		float dimY = dimensions.y * transform.localScale.y;
		
		if(Mathf.Abs(offset.x) < dimX/2 && offset.x != 0){
			centerX = dimX / 2 * signX * -1;
		} else{
			centerX = offset.x * -1;
		}
		
		if(Mathf.Abs(offset.y) < dimY/2  && offset.y != 0){
			centerY = dimY / 2 * signY;
		} else{
			centerY = offset.y;
		}
		
		return Vector3.zero + Vector3.right*(centerX) +  Vector3.up*(centerY);
	
	}
	
	/// <summary>
	/// Measures by rendering the candidate into this same component and then restoring the previous
	/// text, so each call redraws the text twice.
	/// </summary>
	private float GetWordLength(string _word){
		float length = 0;
		string originalText = GetText();
		SetTextWithoutUpdateScale(_word);
		length = GetSize().x;
		SetTextWithoutUpdateScale(originalText);
		
		return length;	
	}

	public void UpdateScale(){
		// Nothing happens until both box sides are set and the scale is nonzero, because otherwise
		// the targets below would be zero.
		if(dimensions.x != 0f && dimensions.y != 0f && transform.localScale != Vector3.zero){
			
			if(fixedText && !multiline){	
				// The scale is reset to 1 first, so GetSize measures the natural size and not the
				// result of an earlier fit.
				ResetScale();
				
				Vector2 actualSize = GetSize();
				
				float auxScaleX = 1;
				float auxScaleY = 1;
				
				float targetSizeX = dimensions.x * transform.localScale.x;
				float targetSizeY = dimensions.y * transform.localScale.y;
				
				
				// Only shrinks: a 200x40 text in a 100x50 box gives 0.5 and 1, and with
				// keepAspectRatio both become 0.5. A text smaller than the box stays at 1.
				if(actualSize.x > targetSizeX){
					auxScaleX = targetSizeX / actualSize.x;
				}
				if(actualSize.y > targetSizeY){
					auxScaleY = targetSizeY / actualSize.y;
				}
				
				if(keepAspectRatio && auxScaleX != auxScaleY)
				{
					auxScaleY = auxScaleX = Math.Min(auxScaleX, auxScaleY);
				}
				
				// The factors here are never above 1, so maxScale only matters when it is below 1,
				// and then it shrinks the text further.
				auxScaleX = Mathf.Clamp(auxScaleX, 0, maxScale.x);
				auxScaleY = Mathf.Clamp(auxScaleY, 0, maxScale.y);
				SetScale(auxScaleX, auxScaleY);

			}else if(fixedText && multiline){
				string originalText = string.Empty;
				string[] tmpWords = null;
				string divider = null;
				// At runtime or in test mode, newlines become spaces and words split on spaces. In
				// the editor, a localizable text splits on underscores, which matches the subclass
				// showing its newlines as underscores.
				if(!localizable || Application.isPlaying || IsInTestMode()){
					originalText = GetText().Replace(Environment.NewLine, " ");
					tmpWords = originalText.Split(new char[] { ' '});
					divider = " ";
				}else{
					originalText = GetText().Replace(" ", "_");
					tmpWords = originalText.Split(new char[] { '_'});
					divider = "_";
				}

				string newText =  string.Empty;
				string tmpSuperString =string.Empty;
				if(tmpWords.Length > 0) {
					// Greedy wrap: each word is measured added to the current line. If that is
					// wider than the box, the line is flushed with a newline and the word starts a
					// new line, so a single word wider than the box still gets a line of its own.
					for(int i = 0; i < tmpWords.Length; ++i) {
						float wordLength = GetWordLength(tmpSuperString + divider + tmpWords[i]);
						if(wordLength > dimensions.x) {
							newText += tmpSuperString + "\n";
							tmpSuperString = tmpWords[i];
						}else{
							if(string.IsNullOrEmpty(tmpSuperString)) {
								tmpSuperString = tmpWords[i];
							}else{
								tmpSuperString +=  divider + tmpWords[i];
							}
						}
						
					}
					if(!string.IsNullOrEmpty(tmpSuperString)) {
						newText += tmpSuperString;    
					}
					
					// Trims the leading newline left when the first word alone is already wider
					// than the box, and any trailing newline.
					newText = newText.Trim("\n".ToCharArray());
					SetTextWithoutUpdateScale(newText);
				}else {
					SetTextWithoutUpdateScale(GetText());
				}
				// The width stays fixed and the height takes the wrapped text's size, so multiline
				// boxes grow downward.
				dimensions = new Vector2(dimensions.x, GetSize().y);
				
			}else{
				//la escala no se acomoda a un texto fijo ni se fija.
			}
		}else {
			//no se ha definido tamaño de la caja
		}
	}
	
	public void AppendText(string _textToAppend) {
		SetText(GetText() + _textToAppend);
	}
	
	public bool IsInTestMode() {
		return (!string.IsNullOrEmpty(noManipulableText));
	}

}
