/*
 * Spawns particle bursts for popped bubbles and bombs. Start pre-creates ten bubble burst
 * instances under this object. GetBubbleBurstParticle hands out the first inactive one and grows
 * the pool when all are in use. SpawnColoredParticleEffect tints each burst using matching entries
 * of the color and gradient arrays. Bomb bursts are instantiated fresh each time and are not
 * pooled.
 */
using System.Collections.Generic;
using Welrinor;
using StarPopGameplay;
using UnityEngine;

public class BubblePfxSpawner : WelrinorSingletonScene<BubblePfxSpawner>
{
    [SerializeField] 
    private GameObject bubbleBurstParticle;
    [SerializeField]
    private GameObject bombBurstParticle;
    [SerializeField]
    private Color[] bubbleBurstColors;
    [SerializeField]
    private Gradient[] bubbleBurstGradient ;

    private List<GameObject> bubbleBurstParticleList = new List<GameObject>();


    void Start()
    {
        // Nothing in this class deactivates a burst, so an instance is reused only once something
        // else makes it inactive again.
        for (int i = 0; i < 10; i++)
        {
            var bubbleBurst = Instantiate(bubbleBurstParticle);
            bubbleBurst.transform.SetParent(transform, true);
            bubbleBurstParticleList.Add(bubbleBurst);
        }
    }

    public GameObject SpawnBombParticleEffect(Vector3 spawnPosition)
    {
        var bombBurst = Instantiate(bombBurstParticle, spawnPosition, Quaternion.identity);
        bombBurst.transform.SetParent(transform, true);
        bombBurst.transform.position = spawnPosition;
        bombBurst.SetActive(true);
        return bombBurst;
    }

    public void SpawnColoredParticleEffect(int index, Vector3 spawnPosition)
    {
        GameObject bubbleBurst = GetBubbleBurstParticle(spawnPosition);
        ParticleSystem ps = bubbleBurst.GetComponent<ParticleSystem>();
        // index must be valid for both bubbleBurstColors and bubbleBurstGradient.
        ps.startColor = bubbleBurstColors[index];
        var col = ps.colorOverLifetime;
        col.color = bubbleBurstGradient[index];
        ps.Play();
    }

    private GameObject GetBubbleBurstParticle(Vector3 spawnPosition)
    {
        foreach (GameObject bubbleBurst in bubbleBurstParticleList)
        {
            if (!bubbleBurst.activeSelf)
            {
                bubbleBurst.transform.position = spawnPosition;
                bubbleBurst.SetActive(true);
                return bubbleBurst;
            }
        }

        // When all pooled bursts are active, a new one is created and kept. For example, an
        // eleventh burst while ten are playing grows the pool to eleven.
        GameObject overflowBurstParticle = Instantiate(bubbleBurstParticle, spawnPosition, Quaternion.identity);
        overflowBurstParticle.transform.SetParent(transform,true);
        overflowBurstParticle.transform.position = spawnPosition;
        bubbleBurstParticleList.Add(overflowBurstParticle);
        overflowBurstParticle.SetActive(true);
        return overflowBurstParticle;
    }
}
