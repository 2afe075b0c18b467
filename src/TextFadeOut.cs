/*
 * Popup text whose transparency is driven by the public textAlpha field. Initialize sets the
 * colour, text and size and starts the parent's Animation. LateUpdate copies textAlpha into the
 * text colour, and into the second material when there is an icon, whenever the value has changed.
 */
using UnityEngine;

public class TextFadeOut : MonoBehaviour {

    public float textAlpha;
    public TextMesh textMesh;
    float timer;
    float _lastAlpha;
    public float rate = 0.1f;
    Color newColor;
    Color newIconColor;
    Material iconMaterial;
    bool updateIconMaterial;
    [SerializeField] private bool hasIcon;
    Animation _animation;

    void Awake () {
        if(!textMesh)
            textMesh = GetComponent<TextMesh>();
        newColor = textMesh.color;
        updateIconMaterial = false;
        if(hasIcon) {
            MeshRenderer meshrenderer = GetComponent<MeshRenderer>();
            // Renderer.materials returns per-renderer instances, so tinting the second material
            // affects only this popup.
            if(meshrenderer && meshrenderer.materials.Length > 1) {
                iconMaterial = meshrenderer.materials[1];
                if(iconMaterial) {
                    newIconColor = iconMaterial.color;
                    updateIconMaterial = true;
                }
            }
        }

        // A parent object with an Animation component is required; Initialize plays it.
        _animation = transform.parent.GetComponent<Animation>();
    }

    public void Initialize(string text, float charSize) {
        Initialize(Color.white, text, charSize);
    }

    public void Initialize(Color color, string text, float charSize) {
        Initialize(color, text, charSize, 1);
    }
    
    public void Initialize(Color color, string text, float charSize, float fadeTime) {

        _lastAlpha = textAlpha;
        newColor = color;
        newColor.a = textAlpha;
        textMesh.color = newColor;
        textMesh.text = text;
        textMesh.characterSize = charSize;
        if (updateIconMaterial) {
            newIconColor.a = textAlpha;
            iconMaterial.color = newIconColor;
        }
        if (fadeTime != 0)
        {
            _animation["CoinUpAnim"].speed = 1.0f/fadeTime;
        }
        _animation.Play();
    }
 
    void LateUpdate () {
        // Writes only when the alpha has changed, so a steady alpha leaves the colours untouched.
        if (textAlpha != _lastAlpha) {
            newColor.a = textAlpha;
            textMesh.color = newColor;
            if (updateIconMaterial) {
                newIconColor.a = textAlpha;
                iconMaterial.color = newIconColor;
            }
            _lastAlpha = textAlpha;
        }
    }
}
