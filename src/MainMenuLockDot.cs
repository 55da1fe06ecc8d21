/*
 * Animates a menu dot along a sine wave. When a Controller is assigned, it also gives the target
 * and moving-circle materials one shared random color on wake.
 */
using UnityEngine;

public class MainMenuLockDot : MonoBehaviour {

    public Controller co;
    public static float speed = 4f;

	// Use this for initialization
	void Awake ()
    {
        if(co != null)
        {
            int random = Random.Range(0, co.colorGradient.Length);
            co.targetMat.color = co.RGBColor(co.colorDotGradient[random]);
            co.movingCircleMat.color = co.RGBColor(co.colorDotGradient[random]);

        }
    }
	
	void FixedUpdate ()
    {
        // Objects whose name contains Rotating swing sideways by up to 2 units; others bob
        // vertically by 0.15. All use the shared speed of 4, which gives one cycle about every
        // 1.57 seconds.
        if (gameObject.name.Contains("Rotating"))
        {
            float moveScaleX = 2f;
            transform.localPosition = new Vector3(moveScaleX * (Mathf.Sin((Time.time * speed))), transform.localPosition.y, transform.localPosition.z);
        }
        else
        {
            float moveScaleY = 0.15f;
            transform.localPosition = new Vector3(transform.localPosition.x, moveScaleY * (Mathf.Sin((Time.time * speed))), transform.localPosition.z);
        }
	}
}
