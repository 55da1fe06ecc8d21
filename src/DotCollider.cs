using UnityEngine;

/// <summary>
/// On the moving dot's CenterCollRot (2 points) and CollRot (1 point). Enabled by a tap, it scores
/// on its first touch of a target. A check that touched nothing in the physics step after the
/// tap hands on to the wider collider, and the wider one ends the run.
/// </summary>
public class DotCollider : MonoBehaviour
{
    public int points;
    public GameObject nextCollider;

    private bool stepped;
    private bool touched;

    void OnEnable()
    {
        stepped = false;
        touched = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (touched) return;
        touched = true;
        Controller.Singleton.ScorePoints(points);
    }

    void FixedUpdate()
    {
        if (!stepped)
        {
            stepped = true;
            return;
        }
        if (touched) return;

        gameObject.SetActive(false);
        if (nextCollider != null)
        {
            nextCollider.SetActive(true);
        }
        else
        {
            Controller.Singleton.GameOver();
        }
    }
}
