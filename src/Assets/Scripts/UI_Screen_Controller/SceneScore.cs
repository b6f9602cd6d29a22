/*
 * Shows a score popup that tracks a world position on screen, grows to a peak size set by Score,
 * then shrinks and destroys itself.
 */
using UnityEngine;
using System.Collections ;
using UnityEngine.UI;

public class SceneScore : MonoBehaviour
{
    public Vector3 worldPos;
    public int Score;

    float maxScale = 4f;
    float minScale = 1.5f;

    int topScale;

    void Start()
    {
        StartCoroutine(MovingScore());
    }

    IEnumerator MovingScore()
    {
        // Peak scale eases from 1.5 at Score 0 to 4 at Score 10000: Score 5000 gives 45°, cos ≈
        // 0.707, so 1.5 + 2.5 × 0.293 ≈ 2.23.
        float deg = 90 * (Score / 10000f);
        float rad = Mathf.Deg2Rad * deg;
        float cos = Mathf.Cos(rad);
        float scale = minScale + (maxScale - minScale) * (1 - cos);

        bool increasing = true;
        while (true)
        {
            float cganger = scale / 5;

            // Re-projected every step so the popup stays over worldPos as the camera moves.
            transform.position = Camera.main.WorldToScreenPoint(worldPos);

            // Grows by a fifth of the peak every 0.065 s; once x passes the peak this branch is
            // skipped and the next one shrinks it until less than one step remains, then the
            // object is destroyed.
            if (transform.localScale.x <= scale && increasing)
            {
                transform.localScale = new Vector3(transform.localScale.x + cganger, transform.localScale.y + cganger);

                if (transform.localScale.x == scale)
                {
                    increasing = false;
                }
            }
            else if (transform.localScale.x >= cganger)
            {
                increasing = false;
                transform.localScale = new Vector3(transform.localScale.x - cganger, transform.localScale.y - cganger);
            }
            else
            {
                Destroy(gameObject);
            }

            yield return new WaitForSeconds(0.065f);
        }
    }
}
