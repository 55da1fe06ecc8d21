/*
 * Handles the rating prompt. Rating sends an event, hides the prompt, marks the player as rated,
 * adds 10 coins, saves and opens the store link for the running platform. Cancelling only marks
 * the prompt as dismissed. The main menu checks both flags before showing the prompt again.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class Rate : MonoBehaviour
{
    public string androidUrl;
    public string iosURL;
    public string otherURL;

    private string url;

    public void RateUs()
    {
        FileManager.Instance.playSound(FileManager.Instance.tap);


        Dictionary<string, object> eventParams = new Dictionary<string, object>();
        eventParams.Add("rated", 1);

        Analytics.CustomEvent("version1.1", eventParams);

        transform.gameObject.SetActive(false);
        FileManager.Instance.rated = true;
        FileManager.Instance.coins += 10;
        MainMenu.Singleton.coinsShopTxT.text = FileManager.Instance.coins.ToString();
        MainMenu.Singleton.coinsTxT.text = FileManager.Instance.coins.ToString();
        FileManager.Instance.Save();
        // Platforms other than the Android and iOS players get the fallback address.
        if (Application.platform == RuntimePlatform.Android)
        {
            url = androidUrl;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            url = iosURL;
        }
        else
        {
            url = otherURL;
        }
        Application.OpenURL(url);
    }

    public void Cancel()
    {
        FileManager.Instance.playSound(FileManager.Instance.tap);
        FileManager.Instance.closedRate = true;
        transform.gameObject.SetActive(false);
    }
}
