/*
 * Loads a configured scene asynchronously on start. Once loading finishes, it writes this
 * component's fixed percent into the object named TextPercent and, at 100, destroys that label's
 * parent half a second later.
 */
using UnityEngine;
using System.Collections;

public class PreLoading : MonoBehaviour
{
    
    [SerializeField]
    private string sceneToLoad;
    [SerializeField]
    private int percent;
	
    void Start()
    {
        StartCoroutine(ChangeSceneCoroutine(sceneToLoad));
    }

    IEnumerator ChangeSceneCoroutine(string sceneName)
    {
        AsyncOperation async = Application.LoadLevelAsync(sceneToLoad);
        yield return async;

        TextMesh loadingText = GameObject.Find("TextPercent").GetComponent<TextMesh>();
        loadingText.text = percent.ToString("n0",Configuration.Instance.currentCulture)+"%";
        if(percent == 100)
        {
            Destroy(loadingText.transform.parent.gameObject, 0.5f);
        }
    }
}
