/*
 * Recycles a falling UI star: once it drops below y -800 in anchored space it restarts at a random
 * y from 200 to 299 with a random sideways push. One random draw sets both size and mass, so
 * larger stars are lighter.
 */
using UnityEngine;

public class StarParticle : MonoBehaviour
{
    private RectTransform rtransform;

    private void Start()
    {
        rtransform = GetComponent<RectTransform>();
        ResetPosition();
    }
    private void Update()
    {
        if (rtransform.anchoredPosition.y < -800)
        {
            ResetPosition();
        }
    }
    void ResetPosition()
    {
        float radom = Random.Range(0f, 1f);
        GetComponent<RectTransform>().GetComponent<Rigidbody2D>().mass = (1f - radom) * 0.5f;
        rtransform.anchoredPosition = new Vector2(0f, Random.Range(200, 300));
        // The last fall's speed is dropped, so each fall starts from rest with one sideways push.
        GetComponent<RectTransform>().GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        GetComponent<RectTransform>().GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-80, 80), 0f));
        // Example: a draw of 0.8 gives mass 0.1 and a 40 by 40 star.
        int size =  (int)(radom * 50);
        rtransform.sizeDelta = new Vector2(size,size);
    }
}
