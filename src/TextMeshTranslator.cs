/*
 * Localizes a TextMesh and then shrinks it to fit a box. UpdateText looks up _stringID, picks font
 * 1 for language 3 and font 0 otherwise, sets the text, and calls ResizeText. It then copies the
 * font, material, size and text to each child TextMesh. ResizeText starts at _maxTextSize and
 * scales characterSize down so the rendered bounds fit rect, offset from the object's position and
 * scaled by its world scale. The component subscribes to OnLanguageChanged in Awake and
 * unsubscribes in OnDestroy. OnEnable and gizmo drawing fit the text again.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class TextMeshTranslator : MonoBehaviour
{
	private bool _initialized;
	[SerializeField]
	private string _stringID;
	[SerializeField]
	private TextMesh[] _childTexts;
	[SerializeField] private bool _updateOnAwake = true;
	/// <summary>
	/// Bounds of the fit box in world space, rebuilt on every ResizeText.
	/// </summary>
	[SerializeField]
	public Bounds actualBounds;
	/// <summary>
	/// Fit box: the centre is an unscaled offset from the transform, and the width and height are
	/// multiplied by lossyScale.
	/// </summary>
	[SerializeField]
	public Rect rect;
	[SerializeField]
	private float _maxTextSize = 1.0f;
	[SerializeField]
	private float _minTextSize = 0.25f;
	[SerializeField] private Vector3 _offset = new Vector3(0.25f, 0.25f, 0.0f);

	private TextMesh			_textMesh;
	private MeshRenderer		_textRenderer;
	
	public string stringID
	{
		get { return _stringID; }
		set
		{
			_stringID = value;
		}
	}
	
	public TextMesh textMesh
	{
		get
		{
			if (_textMesh == null)
			{
				_textMesh = GetComponent<TextMesh>();
			}

			return _textMesh;
		}
	}

	public MeshRenderer textRenderer
	{
		get
		{
			// Uses Unity's null check; the setter lets callers supply a different renderer.
			if (!_textRenderer)
			{
				_textRenderer = textMesh.GetComponent<MeshRenderer>();
			}
			return _textRenderer;
		}
		set { _textRenderer = value; }
	}

	public void UpdateText() {
		UpdateText(Configuration.Instance.currentLanguage);
	}
    
    public void OnEnable () {
        ResizeText();
    }

    public void ResizeText() {
        ResizeText(false);
    }

    public void ResizeText(bool setActive) {
        // Marks the text as handled, so Awake's automatic translation is skipped after any earlier
        // resize or update.
        _initialized = true;
        
        bool wasActive = gameObject.activeSelf;
        // An inactive object is switched on for the measurement and switched back at the end,
        // unless setActive asks to leave it on.
        if(!wasActive)
            gameObject.SetActive(true);

        textMesh.characterSize = _maxTextSize;
        Vector3 actualPosition = transform.position + (Vector3)rect.center;
        actualPosition.z = transform.position.z;
        actualBounds = new Bounds(actualPosition, new Vector3(rect.width * transform.lossyScale.x, rect.height * transform.lossyScale.y, 1.0f));
        // If the object's own position lies outside the box, the text goes straight to the minimum
        // size.
        if (actualBounds.Contains(transform.position)) {
            if (textMesh.characterSize > _minTextSize) {
                // Fitting starts from the maximum size; nothing changes while both corners of the
                // rendered text are already inside the box.
                if (!actualBounds.Contains(textRenderer.bounds.min)
                    || !actualBounds.Contains(textRenderer.bounds.max)) {

                    // maxDiff and maxDiffY hold the largest overflow on each axis. They become
                    // negative when that axis fits with room to spare.
                    float maxDiff = Mathf.NegativeInfinity;

                    float diff;
                    float maxDiffY = Mathf.NegativeInfinity;
                    float scaleChange;

                    diff = (actualBounds.min.x - textRenderer.bounds.min.x);
                    if (maxDiff < diff) {
                        maxDiff = diff;
                    }
                    float diffY = (actualBounds.min.y - textRenderer.bounds.min.y);
                    if (maxDiffY < diffY) {
                        maxDiffY = diffY;
                    }

                    diff = (textRenderer.bounds.max.x - actualBounds.max.x);
                    if (maxDiff < diff) {
                        maxDiff = diff;
                    }
                    diffY = textRenderer.bounds.max.y - actualBounds.max.y;
                    if (maxDiffY < diffY) {
                        maxDiffY = diffY;
                    }
                    
                    Vector2 scaleAnchor = Vector2.one;
                    // The factor is the share of the text's size that grows toward the overflowing
                    // edge. For a centred anchor half the width grows toward each side, hence 0.5.
                    switch(textMesh.anchor) {
                        case TextAnchor.MiddleCenter:
                            scaleAnchor = Vector2.one * 0.5f;
                        break;
                        case TextAnchor.MiddleLeft:
                            scaleAnchor = Vector2.up * 0.5f + Vector2.right;
                        break;
                        case TextAnchor.MiddleRight:
                            scaleAnchor = Vector2.up * 0.5f + Vector2.right;
                        break;
                        case TextAnchor.LowerCenter:
                            scaleAnchor = Vector2.up + Vector2.right * 0.5f;
                        break;
                        case TextAnchor.UpperCenter:
                            scaleAnchor = Vector2.up + Vector2.right * 0.5f;
                        break;
                        default:
                            scaleAnchor = Vector2.one;
                        break;
                    }

                    // Example with a MiddleCenter anchor: text 4 wide in a box 3 wide overflows
                    // 0.5 per side, so x = 1 - 0.5/(4*0.5) = 0.75. If the height has 0.2 to spare
                    // at height 1, y = 1 + 0.2/0.5 = 1.4.
                    float x = 1.0f - (maxDiff / (textRenderer.bounds.size.x * scaleAnchor.x));
                    float y = 1.0f - (maxDiffY / (textRenderer.bounds.size.y * scaleAnchor.y));

                    // The smaller factor wins, so in the example the size goes from 1 to 0.75. It
                    // is clamped to the minimum and maximum and is not measured again.
                    scaleChange = x < y ? x : y;
                    float oldSize = textMesh.characterSize;

                    textMesh.characterSize = Mathf.Clamp(textMesh.characterSize * scaleChange, _minTextSize,
                        _maxTextSize);
                }
            }
        }
        else {
            textMesh.characterSize = _minTextSize;
        }

        if(!setActive){
            if(!wasActive)
                gameObject.SetActive(wasActive);
        }
    }

    public void UpdateText(int currentLanguage) {
        _initialized = true;
        
        // An empty ID leaves the current text, font and size untouched.
        if (_stringID.Equals(string.Empty)) {
            return;
        }

        switch (currentLanguage) {
        // Language 1 takes the default branch, so every language other than 3 uses font 0. The
        // renderer's material is set to the font's own material.
        case 3:
            textMesh.font = PrefabsList.instance.GetFont(1);
            textMesh.GetComponent<MeshRenderer>().material = textMesh.font.material;
            break;
        case 1:
        default:
            textMesh.font = PrefabsList.instance.GetFont(0);
            textMesh.GetComponent<MeshRenderer>().material = textMesh.font.material;
            break;
        }

		// The raw lookup result is shown as is, with no fallback to the ID.
		textMesh.text = BxLib.BxAds.BxAds.GetInstance().GetLanguageValue(_stringID);
        
        ResizeText();

        // Children receive the fitted size rather than fitting themselves.
        foreach (TextMesh childText in _childTexts)
        {
            childText.font = textMesh.font;
            childText.GetComponent<MeshRenderer>().material = textMesh.font.material;
            childText.characterSize = textMesh.characterSize;
            childText.text = textMesh.text;
        }
    }
    
    void OnDrawGizmosSelected () {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireCube(transform.position + (Vector3)rect.center, Vector3.Scale(rect.size, transform.lossyScale));

        // Runs the fit while the object is selected in the editor, so the cyan box and the
        // resulting text size can be compared.
        ResizeText();
    }
    
    void OnDestroy() {
        Configuration.OnLanguageChanged -= OnLanguageChanged;
    }

    void Awake()
    {
	    if (!_initialized && _updateOnAwake)
	    {
	        // Translates once on load unless an earlier call already set _initialized.
	        UpdateText(Configuration.Instance.currentLanguage);
	    }

	    Configuration.OnLanguageChanged += OnLanguageChanged;
	}

	private void OnLanguageChanged(int currentLanguage)
	{
		UpdateText(currentLanguage);
	}
}
