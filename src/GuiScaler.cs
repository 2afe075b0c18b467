/*
 * Fits GUI groups to the view of an orthographic GUI camera. Each GuiComponent names a pivot and a
 * rectangle given as fractions of the view. Scale moves the pivot to the chosen corner, edge or
 * center of that rectangle, measures the world bounds of its children and scales it to fit.
 * Components marked shareScale are collected first and then all receive the smallest fit found.
 * Scale runs in Awake and again whenever debugScale is ticked.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RectDefinition
{
    /// <summary>
    /// Fractions of the camera view measured from its bottom-left corner; (0,0) to (1,1) is the
    /// whole view.
    /// </summary>
    public Vector2 min;
    public Vector2 max;
}

[System.Serializable]
public class GuiComponent
{
    public Transform pivot;
    public bool scaleUp;
    public RectDefinition boundRect;
    public PivotPosition pivotPosition;
    /// <summary>
    /// When set, this pivot gets the shared minimum scale instead of its own fit.
    /// </summary>
    public bool shareScale;
    public Color boundColor;
}

public class GuiScaler : MonoBehaviour
{
    public bool debugScale;
    [SerializeField]
    public List<GuiComponent> _guiComponents;
    [SerializeField]
    private Camera _guiCamera;
	[SerializeField]
	private bool sameScaleForAll;
    
	[SerializeField]
	public bool showGizmos = false;

    /// <summary>
    /// Running minimum of the shared fits; reset to 1 on each Scale, so shared scaling only
    /// shrinks.
    /// </summary>
    private float minScaleFactor;

    public List<GuiComponent> GuiComponents
    {
        get
        {
            return _guiComponents;
        }
        set
        {
            _guiComponents = value;
        }
    }

    private void Awake()
    {
        Scale();
    }
	
	private void Update()
	{
		if(debugScale)
		{
			// Cleared first so the inspector toggle triggers exactly one rescale.
			debugScale = false;
			Scale();
		}
	}
    
    public void Scale()
    {
        if (_guiCamera == null)
        {
            // Falls back to a scene object named GUI Camera when none is assigned.
            _guiCamera = GameObject.Find("GUI Camera").GetComponent<Camera>();
        }
        
        minScaleFactor = 1f;
        
        // Half the visible area in world units: orthographic size times aspect wide, orthographic
        // size tall.
        Vector2 halfSize = new Vector2(_guiCamera.orthographicSize * _guiCamera.aspect,
                                       _guiCamera.orthographicSize);

        Vector2 botLeft = (Vector2)_guiCamera.transform.position - halfSize;

        Vector2 cameraSize = halfSize * 2f;

        if(_guiComponents != null)
        {
            foreach (GuiComponent component in _guiComponents)
            {
                Rect newBound = new Rect();
                // Example: orthographic size 5 and aspect 1.6 give a 16 × 10 view, whose
                // bottom-left is (-8,-5) for a camera at the origin. A rect of (0,0.8) to (0.5,1)
                // becomes (0,8) to (8,10), and TopLeft places the pivot at (-8,5).
                newBound.min = Vector2.Scale(cameraSize, component.boundRect.min);
                newBound.max = Vector2.Scale(cameraSize, component.boundRect.max);

                Vector3 position;
                
                switch(component.pivotPosition)
                {
                    case PivotPosition.TopLeft:
                        position = (Vector3)(botLeft + new Vector2(newBound.min.x, newBound.max.y));
                        break;
                    case PivotPosition.TopCenter:
                        position = (Vector3)(botLeft + new Vector2(newBound.center.x, newBound.max.y));
                        break;
                    case PivotPosition.TopRight:
                        position = (Vector3)(botLeft + new Vector2(newBound.max.x, newBound.max.y));
                        break;
                    case PivotPosition.MiddleLeft:
                        position = (Vector3)(botLeft + new Vector2(newBound.min.x, newBound.center.y));
                        break;
                    case PivotPosition.MiddleCenter:
                        position = (Vector3)(botLeft + new Vector2(newBound.center.x, newBound.center.y));
                        break;
                    case PivotPosition.MiddleRight:
                        position = (Vector3)(botLeft + new Vector2(newBound.max.x, newBound.center.y));
                        break;
                    case PivotPosition.BottomLeft:
                        position = (Vector3)(botLeft + new Vector2(newBound.min.x, newBound.min.y));
                        break;
                    case PivotPosition.BottomCenter:
                        position = (Vector3)(botLeft + new Vector2(newBound.center.x, newBound.min.y));
                        break;
                    case PivotPosition.BottomRight:
                        position = (Vector3)(botLeft + new Vector2(newBound.max.x, newBound.min.y));
                        break;
                    default:
                        position = (Vector3)(botLeft + new Vector2(newBound.center.x, newBound.center.y));
                        break;
                }
                
                // The pivot keeps its own depth; only x and y follow the rectangle.
                position.z = component.pivot.position.z;
                component.pivot.position = position;
                
                // Inactive children are measured too; sprites with a DepthMask material or named
                // IgnoreForResize do not count toward the size.
                SpriteRenderer[] renderers = component.pivot.GetComponentsInChildren<SpriteRenderer>(true);

                Bounds bounds = new Bounds();

                // dirty records that the first counted renderer has seeded the bounds; later ones
                // are merged in.
                bool dirty = false;
                if (renderers.Length > 0)
                {
                    for (int i = 0; i < renderers.Length; i++)
                    {
                        if (!dirty)
                        {
							if(!renderers[i].sharedMaterial.name.Contains("DepthMask") && !renderers[i].name.Equals("IgnoreForResize"))
							{
                            	bounds = renderers[i].bounds;
                            	dirty = true;
							}
                        }
                        else
						if(!renderers[i].sharedMaterial.name.Contains("DepthMask") && !renderers[i].name.Equals("IgnoreForResize"))
						{
                        	bounds.Encapsulate(renderers[i].bounds);
						}
                    }
                    // Bounds are measured at the pivot's current scale, and the ratio is written
                    // as an absolute localScale. Taking the smaller axis ratio keeps the aspect: a
                    // 4 × 1 group in an 8 × 3 rect gives min(2, 3) = 2.
                    float scale = Mathf.Min(newBound.size.x / bounds.size.x, newBound.size.y / bounds.size.y);
                    if (component.shareScale)
                    {
                        minScaleFactor = Mathf.Min(minScaleFactor, scale);
                    }
                    else
                    {
                        if (component.scaleUp)
                        {
                            // scaleUp stretches each axis separately to fill the rect exactly,
                            // whether that grows or shrinks the group.
                            Vector3 newScale = new Vector3(newBound.size.x/bounds.size.x, newBound.size.y/bounds.size.y, 1f);
                            newScale.z = component.pivot.localScale.z;
                            component.pivot.localScale = newScale;
                        }
                        else
                        {
                            // Without scaleUp a group is only shrunk; a fit of 1 or more leaves
                            // its scale untouched.
                            if(scale > 0f && scale < 1f)
                            {
                                Vector3 newScale = Vector3.one * scale;
                                newScale.z = component.pivot.localScale.z;
                                component.pivot.localScale = newScale;
                            }
                        }
                    }
                }
                else
                {
                    // Groups without sprites use the bounds of their colliders instead, under the
                    // same stretch or shrink-only rules.
                    Collider[] colliders = component.pivot.GetComponentsInChildren<Collider>(true);
                
                    for (int i = 0; i < colliders.Length; i++)
                    {
                        if (!dirty)
                        {
                            bounds = colliders[i].bounds;
                            dirty = true;
                        }
                        else
                        {
                            bounds.Encapsulate(colliders[i].bounds);
                        }
                    }
                    
                    float scale = Mathf.Min(newBound.size.x / bounds.size.x, newBound.size.y / bounds.size.y);
                    if (component.shareScale)
                    {
                        minScaleFactor = Mathf.Min(minScaleFactor, scale);
                    }
                    else
                    {
                        if ((scale > 0f && scale < 1f) || component.scaleUp)
                        {
                            Vector3 newScale = component.scaleUp ? new Vector3(newBound.size.x/bounds.size.x, newBound.size.y/bounds.size.y, 1f) : Vector3.one * scale;
                            newScale.z = component.pivot.localScale.z;
                            component.pivot.localScale = newScale;
                        }
                    }
                }
			}

            if (minScaleFactor != float.PositiveInfinity)
            {
                // Second pass: every shareScale component gets the same uniform factor and keeps
                // its z scale.
                foreach (GuiComponent component in _guiComponents)
                {
                    if (component.shareScale)
                    {
                        Vector3 newScale = Vector3.one * minScaleFactor;
                        newScale.z = component.pivot.localScale.z;
                        component.pivot.localScale = newScale;
                    }
                }
            }        
		}
	}
}
