/*
 * Flies a paint drop toward a target bubble once isAlive is set; on arrival it swaps to its splash
 * child, recolors the bubble after 0.1 s and destroys itself after 0.3 s.
 */
using UnityEngine;
using Welrinor;

public class PaintPowerupDrop : MonoBehaviour
{

    public bool isAlive = false;
    public Bubble target;

    /// <summary>
    /// Offsets the stored value by one: setting ColorID to 3 stores 2, and reading gives 3 back.
    /// </summary>
    public int ColorID { get { return colorID + 1; } set { colorID = value - 1; } }

    [SerializeField]
    int colorID;
    [SerializeField]
    float speed = 2;
    [SerializeField]
    float threshold = 0.01f;
    [SerializeField]
    WelrinorAudioSource audioSource;

    [SerializeField]
    private Material dropMat;
    [SerializeField]
    private Texture2D[] dropSprites;

    [SerializeField]
    private Material splashMat;
    [SerializeField]
    private Texture2D[] splashSprites;

    [SerializeField]
    private Material splashDropMat;
    [SerializeField]
    private Texture2D[] slpashDropSprites;

    [SerializeField]
    float distSpeedFactor = 0.01f;    
    [SerializeField]
    float curveFactor = 1f;

    float dist;
    float offset;

    // Use this for initialization
    void Start()
    {
        if (audioSource == null)
            audioSource = GetComponent<WelrinorAudioSource>();

        // The shoot sound plays only when the weighted random check passes, so not every drop is
        // heard.
        if (WelrinorRandom.getRandomWeightageBool(40))
        {
            audioSource.Play(WelrinorSingletonSafe< BaseManager>.Instance.paintPowerUp.Shoot);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!isAlive)
            return;

        // MoveTowards moves at most speed times deltaTime per frame and never overshoots the
        // target.
        transform.position = Vector3.MoveTowards(transform.position, target.transform.position, speed * Time.deltaTime);

        transform.up = (target.transform.position - transform.position).normalized;

        // Within threshold the drop snaps onto the bubble and stops moving, since isAlive is
        // cleared.
        if (Vector3.Distance(target.transform.position, transform.position) < threshold)
        {
            isAlive = false;
            transform.position = target.transform.position;
            // Child 1 is shown and child 0 hidden, so the prefab's child order matters.
            transform.GetChild(1).gameObject.SetActive(true);
            transform.GetChild(0).gameObject.SetActive(false);
            Invoke("ApplyColor", 0.1f);
            Destroy(gameObject, 0.3f);
        }

    }

    void ApplyColor()
    {
        // When the lookup returns the bubble's own id there is nothing to recolor.
        int newBubbleId = MapData.GetReplacedBubbleId(target.originalId, ColorID);
        if (newBubbleId == target.originalId)
            return;

        target.SetBubbleColor(newBubbleId, false);
    }
}
