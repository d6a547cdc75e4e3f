using UnityEngine;

/// <summary>
/// The fade-in, the curved flight and the optional fade-out all run on this CanvasGroup's alpha.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
/// <summary>
/// Move me is used to for a bird helper to move from one point to another
/// </summary>
public class MoveMeManipulated : MonoBehaviour
{
	public Transform destination;
	public float travelTime;
	public float delay;
	public GameObject toSpawn;
	private float showTime = 0.4f;
	private float closeTime = 0.3f;
	private CanvasGroup cg;
	public bool destroyOnReach = true;
	private AudioSource audioSource;
	public Vector3 manipulate;	// + = right side  - = left side
	public bool autoShow;

	void Awake ()
	{
		cg = GetComponent<CanvasGroup> ();
		audioSource = GetComponent<AudioSource>();
	}
	
	void OnEnable ()
	{
		if(autoShow)
		{
			Show();
		}
	}

	/// <summary>
	/// The delay applies to the fade-in, so the whole sequence starts late. onComplete runs on
	/// arrival, before the fade-out finishes.
	/// </summary>
	public void Show(System.Action onComplete =null)
	{
		gameObject.SetActive(true);
		cg.alpha = 0f;

		//fade in our canvas group
		LeanTween.value (gameObject, (float val)=>{cg.alpha = val;}, 0f,1f,showTime).setOnComplete 
		(()=>{
			//the bezier path runs from where we are to our destination, bent by the manipulation offset
			LTBezierPath ltPath = new LTBezierPath( new Vector3[]{transform.position,destination.position,destination.position + manipulate,destination.position});
			//move our object to the destination
			LeanTween.move(gameObject, ltPath , travelTime).setOnComplete
			(()=> {
					if(audioSource!=null)
						audioSource.Play();

					if(destroyOnReach)
					{
						// This tween targets gameObject, so disabling the object during the fade
						// cancels it and the object is not destroyed.
						LeanTween.value (gameObject, (float val)=>{cg.alpha = val;}, 1f,0f,closeTime).setOnComplete
						(()=>{if(this!=null) GameObject.Destroy(gameObject);});
					}
					if(onComplete != null)
						onComplete();
				});
		}
		).setDelay(delay);
	}
	/// <summary>
	/// Cancelling every tween on this object also drops the pending callbacks, so onComplete never
	/// fires if the object is disabled mid-flight.
	/// </summary>
	void OnDisable()
	{
		LeanTween.cancel(gameObject);
	}
}
