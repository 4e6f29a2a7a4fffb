/*
 * Initializes Unity Monetization in Start, using a game ID that depends on the platform. When
 * ShowAd is called, it polls every quarter second until the placement is ready. It then shows the
 * ad if the content is a show-ad placement, and destroys its own object whether or not anything
 * was shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Monetization;

public class Ads : MonoBehaviour
{
    private string gameId = "YOUR_GAME_ID";
    private string placementId = "AfterDeaths";
	private bool testMode;

	private void Awake()
	{

	}

	private void Start()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            gameId = "YOUR_IPHONE_GAME_ID";
        }
		else{
			gameId = "YOUR_GAME_ID";
		}

        Monetization.Initialize(gameId, testMode);
    }

    public void ShowAd ()
    {
        // Kept through the scene reload that follows a death until the ad is shown.
        DontDestroyOnLoad(gameObject);
        StartCoroutine(ShowAdWhenReady ());
        
    }

    IEnumerator ShowAdWhenReady()
    {
        // The coroutine stays alive while the ad loads, and with no timeout it keeps waiting for
        // as long as the placement stays unready.
        while (!Monetization.IsReady(placementId))
        {
            yield return new WaitForSeconds(0.25f);
        }

        ShowAdPlacementContent ad = Monetization.GetPlacementContent (placementId) as ShowAdPlacementContent;

        if (ad != null) 
        {
            ad.Show();
        }
        Destroy(gameObject);

    }

}
