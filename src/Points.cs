/*
 * Fades a text label out and then disables it. Each enable resets alpha to 1, and each fixed step
 * lowers it by speed, clamped at 0, so a speed of 0.02 hides the label after 50 steps.
 */
using UnityEngine;
using UnityEngine.UI;

public class Points : MonoBehaviour {

    public Text txt;
    public float speed;
    // Use this for initialization
    void Awake()
    {
        txt = GetComponent<Text>();
    }

    void OnEnable()
    {
        txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, 1f);
    }
	
	void FixedUpdate()
    {
        if(txt.color.a > 0)
        {
            float tempAlpha = txt.color.a - speed;
            if (tempAlpha < 0)
                tempAlpha = 0;

            txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, tempAlpha);
            if (tempAlpha <= 0)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
