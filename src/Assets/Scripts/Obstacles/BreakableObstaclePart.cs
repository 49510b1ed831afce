/*
 * Animates one fragment after Breakup: it detaches from its parent, picks a random spin, plays its
 * break sound at a low random pitch, then each frame drifts along the given break direction plus a
 * curve-shaped offset and a constant sink while its alpha falls until it destroys itself.
 */
using UnityEngine;

public class BreakableObstaclePart : MonoBehaviour
{
	public Vector3 movementDirection = new Vector3(0,1,0);
	public AnimationCurve motionCurve = AnimationCurve.Linear(0,0,1,1);
	private bool isBreakUpActivated = false;
	
	private Vector3 tmpPosition;
	private float percentAge;
	
	private Vector3 rotationAxis = new Vector3(0,0,1);

	private Vector3 gravityEffect = new Vector3(0,0,0);

	//the direction in which we grow forward from
	private Vector3 objectBaseDirection;
	private float objectBaseMovementSpeed;
	private float rotationAmount;
	private float fadeSpeed = 0.8f;
	private Color objectColor;

	private SpriteRenderer spriteRenderer;
	private AudioSource audioSourceBreak;

    // Use this for initialization
    void Start ()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		audioSourceBreak = GetComponent<AudioSource>();
		objectColor = spriteRenderer.color;
		// Scaled once here, so an inspector movementDirection moves at a fifth of its length.
		movementDirection = movementDirection * 0.2f;
	}

	void TestBreakup()
	{
		Breakup(new Vector3(-1,0,0), 1);
	}
	// Update is called once per frame
	void Update ()
	{
		
		if (isBreakUpActivated)
		{
			// This advances by seconds and clamps at 1, so motionCurve is sampled over the first
			// second only and then holds its end value.
			percentAge += Time.deltaTime;
			percentAge = Mathf.Clamp01(percentAge);
			
			// With gravity of -9.81 this is about +0.49, and subtracting it below sinks the part
			// about 0.49 units per second.
			gravityEffect.y = Physics2D.gravity.y * -0.05f;
			
			float speed = motionCurve.Evaluate(percentAge);
			
			tmpPosition= transform.position - (movementDirection * (speed * Time.deltaTime) + gravityEffect * Time.deltaTime);
			// objectBaseDirection was negated in Breakup, so subtracting it moves the part along
			// the direction passed in, at twice the given speed.
			tmpPosition = tmpPosition - ( objectBaseDirection * (objectBaseMovementSpeed * Time.deltaTime * 2));
			
			transform.position = tmpPosition;
			
			transform.Rotate(rotationAxis, rotationAmount);
			FadeOutAndDestroy();
		}
	}
	
	public void Breakup(Vector3 objectBaseDirection_, float objectBaseMovementSpeed_)
	{
		objectBaseDirection = objectBaseDirection_ * -1;
		objectBaseMovementSpeed = objectBaseMovementSpeed_;
		transform.parent = null;
		isBreakUpActivated = true;
		
		rotationAmount = UnityEngine.Random.Range(-1f,1f);
		
		if (audioSourceBreak != null)
		{
            audioSourceBreak.pitch = UnityEngine.Random.Range(0.5f, 0.7f);
            audioSourceBreak.Play();
		}
	}
	
	void FadeOutAndDestroy()
	{	
		objectColor = spriteRenderer.color;
		
		// At 0.8 per second, a fully opaque part is destroyed after about 1.25 s.
		objectColor.a -= fadeSpeed * Time.deltaTime;
		
		spriteRenderer.color = objectColor;
		
		if(spriteRenderer.color.a < 0)
		{
			Destroy(this.gameObject);
		}
	}
}
