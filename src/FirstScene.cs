/*
 * Loading screen that loads the "SceneLoading" scene in the background. Each frame it shrinks a
 * bar and shows a percentage as loading advances. Before that, it shows the ad notice text, or
 * clears it when ads are off.
 */
using UnityEngine;
using System.Collections;
using BxLib.BxAds;

public class FirstScene : MonoBehaviour
{
    [SerializeField]
    private Transform loadBar;
    [SerializeField]
    private TextMesh textLoading;
    [SerializeField]
    private TextMesh adStartText;

    private float lastProgress;

    private IEnumerator Start()
    {
        adStartText.text = BxAds.GetInstance().GetLanguageValue("lblStartsAftetTheAd");
        if (BxAds.GetInstance().IsAdsEnabled() == false)
        {
            adStartText.text = string.Empty;
        }

		AsyncOperation loadLevel = Application.LoadLevelAsync("SceneLoading");

        float thisProgress = 0f;

        while (!loadLevel.isDone)
        {
            thisProgress = loadLevel.progress;
            // Bar and text are rebuilt only on frames where progress moved; at progress 0.25 the
            // bar's x scale is 0.75 and the text reads "25%".
            if (thisProgress != lastProgress)
            {
                loadBar.localScale = new Vector3(1.0f - loadLevel.progress, 1.0f, 1.0f);
                textLoading.text = (loadLevel.progress * 100).ToString("n0") + "%";
                lastProgress = thisProgress;
            }

            yield return null;
        }
    }
}
