/*
 * Animates a reward icon that fades in, grows, waits, then shrinks while flying to a destination,
 * and destroys itself afterwards. Show cancels any running tweens, then chains the steps through
 * LeanTween callbacks. On arrival it grants the award once, plays a sound and spawns an effect.
 * The fade-out runs on its own timer, measured from the Show call. Awake starts a flight straight
 * away, so the object animates as soon as it exists.
 */
using Welrinor;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class MoveMe : MonoBehaviour
{
	public Transform destination;
	GameObject particleEffect;
	public float delay;
	public float travelTime;
	public TextMeshProUGUI counter;
	public GameObject toSpawn;
	CanvasGroup cg;
	WelrinorAudioSource audioSource;
	public bool autoShow;

	/// <summary>
	/// Sizes are used directly as localScale factors, so the icon's base size is tiny.
	/// </summary>
	[SerializeField] private float maxSize = 150;
	[SerializeField] private float minSize = 40;
	public LeanTweenType moveType = LeanTweenType.linear;
	private float showTime = 0.5f;

	System.Action toAward;

	void Awake()
	{
		cg = GetComponent<CanvasGroup>();
		audioSource = GetComponent<WelrinorAudioSource>();
		particleEffect = transform.GetChild(0).gameObject;
		particleEffect.SetActive(false);
		// Starts at the small size so the first tween has something to grow from.
		transform.localScale = Vector3.one * minSize;

		Show(1, null);
	}

	void OnEnable()
	{
		if(autoShow)
			Show(0);
	}

	public void Show(int count, System.Action award = null, bool unscaledTime = false)
	{
		gameObject.SetActive(true);
		// A new Show replaces the flight under way (e.g. the one Awake starts), so only its own
		// timing flies, awards and destroys.
		LeanTween.cancel(gameObject);
		toAward = award;

		if(counter != null)
        	counter.text = count == 1 ? string.Empty : "" + count;

		cg.alpha = 0;

		LeanTween.value(gameObject, (float val) =>
		{
			cg.alpha = val;
		}, 0, 1, showTime).setUseEstimatedTime(unscaledTime);

		// delay grows by showTime on every Show. For example, a serialized delay of 1 becomes 1.5
		// after Awake's call, and 2.0 after one more Show.
		delay += showTime;        
		LeanTween.scale(gameObject, Vector3.one * maxSize, 0.3f).setOnComplete(() =>
        {
            particleEffect.SetActive(true);
            LeanTween.delayedCall(gameObject, delay, () =>
            {
                LeanTween.scale(gameObject, Vector3.one * minSize, travelTime).setUseEstimatedTime(unscaledTime);
                LeanTween.move(gameObject, destination.position, travelTime).setOnComplete(() =>
                {
                    AwardNow();
                    if(audioSource != null)
                        audioSource.Play();
                    if(toSpawn != null)
                    {
                        GameObject go = GameObject.Instantiate(toSpawn, transform.position, Quaternion.identity);
                        go.AddComponent<SelfDestroy>().life = 3f;
                    }
                }).setEase(moveType).setUseEstimatedTime(unscaledTime);
            }).setUseEstimatedTime(unscaledTime);
        }).setUseEstimatedTime(unscaledTime);

        // Times are measured from Show. With delay 1.5 and travelTime 1, arrival is at about 0.3 +
        // 1.5 + 1 = 2.8 s, and the fade starts at 1.5 + 2.05 = 3.55 s and lasts 0.4 s before
        // Destroy.
        LeanTween.value(gameObject, (float val) =>
        {
            cg.alpha = val;
        }, 1, 0, travelTime * 0.4f).setDelay(delay + travelTime * 2.05f).setOnComplete(() =>
        {
            Destroy(gameObject);
        }).setUseEstimatedTime(unscaledTime);
	}

	void AwardNow()
	{
		// Cleared after the call, so the award runs at most once per Show.
		if(toAward != null)
		{
			toAward();
			toAward = null;
		}
	}

	void OnDisable()
	{
		// Cancelling here means a flight interrupted by disabling never reaches AwardNow, so its
		// award is not granted.
		LeanTween.cancel(gameObject);
	}
}
