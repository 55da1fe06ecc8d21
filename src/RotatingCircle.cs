/*
 * On wake, finds a rotating circle's two collider children by name.
 */
using UnityEngine;

public class RotatingCircle : MonoBehaviour {

    public GameObject movingCircleCenterCollider;
    public GameObject movingCircleCollider;

    void Awake()
    {
        foreach(Transform child in transform)
        {
            // CenterCollRot must be tested first because those names also contain CollRot. A later
            // matching child replaces an earlier one.
            if(child.name.Contains("CenterCollRot"))
            {
                movingCircleCenterCollider = child.gameObject;
            }
            else if(child.name.Contains("CollRot"))
            {
                movingCircleCollider = child.gameObject;
            }
        }
    }

}
