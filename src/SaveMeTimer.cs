/*
 * Drains a radial image over timeInSecs seconds, then ends the countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveMeTimer : MonoBehaviour {

    public Image img;
    public float timeInSecs;

	// Use this for initialization
	void Start ()
    {
        img = GetComponent<Image>();
	}

    void OnEnable()
    {
        // OnEnable can run before Start, so the image is fetched here if it is still missing.
        if(img == null)
        {
            img = GetComponent<Image>();
        }

        img.fillAmount = 1f;

    }

    void FixedUpdate()
    {
        // The fill drops by 1/timeInSecs per second, so 5 seconds means 0.2 per second. Once it
        // would go below 0, a timer outside the offer screen hides the save prompt and calls
        // Death, while one inside it hides the offer screen.
        float tempFill = img.fillAmount - (1/timeInSecs) * Time.deltaTime;
        if (tempFill >= 0)
        {
            img.fillAmount = tempFill;
        }
        else if(transform.parent.name != "OfferScreen")
        {
            Controller.Singleton.saveMe.SetActive(false);
            Controller.Singleton.Death();
        }
        else
        {
            transform.parent.gameObject.SetActive(false);
        }
    }

}
