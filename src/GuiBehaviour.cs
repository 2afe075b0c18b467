/*
 * Base for each GUI screen: it holds an inspector-set input flag that subclasses check before
 * handling keys, and it lets subclasses hook showing and hiding by overriding SetGuiActive.
 */
using UnityEngine;

public class GuiBehaviour : MonoBehaviour {
    [SerializeField]
    protected bool _inputActive;
    public bool inputActive {
        get {
            return _inputActive;
        }
        set {
            _inputActive = value;
        }
    }
    public virtual bool activeSelf {
        get {
            return gameObject.activeSelf;
        }
    }
    public virtual bool activeInHierarchy {
        get {
            return gameObject.activeInHierarchy;
        }
    }

    public virtual void SetGuiActive(bool value) {
        gameObject.SetActive(value);
    }
}
