/*
 * Moves a salmon through its 2D rigidbody at horizontal speed flySpeed. Below y = -7 it splashes
 * and destroys itself, and with deadRotate set it spins and rises on each physics step.
 */
using UnityEngine;

public class SalmonScript : MonoBehaviour {
	public bool deadRotate;
	public int spawnLocation;
	private Vector2 newVelocity;
	private Vector3 movePosition;
	public AudioClip splashSound;
	public GameObject splashEffect;
	private GameObject sEffect;
	public bool complimentSalmon;
	public float flySpeed = 8f;
	public bool isFast;

	/// <summary>
	/// Seconds of fixed time to count down before complimentSalmon sets Time.timeScale back to 1.
	/// </summary>
	private float complimentTime = 0.9f;


	void Awake () {
	}

	void Start () {
		movePosition = transform.position;

		movePosition.x = 20f;

		newVelocity = rigidbody2D.velocity;
		newVelocity.x = flySpeed;
		rigidbody2D.velocity = newVelocity;
	}
	
	// Update is called once per frame
	void Update () {

	}

	void FixedUpdate () {

		if (complimentSalmon == true) {
			complimentTime -= Time.fixedDeltaTime;

			if (complimentTime <= 0) {
				Time.timeScale = 1;
			}
		}

		// Destroy takes effect at the end of the frame, so the deadRotate block below still runs
		// on this step.
		if ( transform.position.y < -7) {

			showSplashEffect();

			Destroy (gameObject);
		}

		if (deadRotate == true) {

			newVelocity = rigidbody2D.velocity;
			newVelocity.x = flySpeed;
			rigidbody2D.velocity = newVelocity;

			rigidbody2D.interpolation = RigidbodyInterpolation2D.None;



			// The rotation quaternion's y component picks the side: non-zero turns 20 degrees
			// about forward and drifts left by 0.15 to 0.2, zero turns about back and drifts
			// right. With isFast set, each branch also hides one child.
			if (transform.rotation.y != 0) {
				if(isFast == true) {
					transform.GetChild(2).gameObject.SetActive(false);
				}
				Vector3 movePosition = transform.position;
				movePosition.x = movePosition.x - Random.Range(0.15f, 0.2f);
				movePosition.y = movePosition.y + 1.1f;

				transform.RotateAround(transform.position, Vector3.forward, 20f);
				// Slerp covers 12 × fixedDeltaTime of the gap, for example 0.24 at a 0.02 step, so
				// the salmon eases toward the point 1.1 units above it.
				transform.position = Vector3.Slerp(transform.position, movePosition, 12f * Time.fixedDeltaTime);

			} else {
				if(isFast == true) {
					transform.GetChild(1).gameObject.SetActive(false);
				}
				Vector3 movePosition = transform.position;
				movePosition.x = movePosition.x + Random.Range(0.15f, 0.2f);
				movePosition.y = movePosition.y + 1.1f;

				transform.RotateAround(transform.position, Vector3.back, 20f);
				transform.position = Vector3.Slerp(transform.position, movePosition, 12f * Time.fixedDeltaTime);
			}
		}
	}

	void showSplashEffect() {
		AudioSource.PlayClipAtPoint(splashSound, transform.position);
		
		// The effect appears 4.5 units above the salmon, tilted -90 degrees about X.
		sEffect = (GameObject)Instantiate(splashEffect, new Vector2(transform.position.x, transform.position.y + 4.5f), Quaternion.Euler(-90,0,0));
	}
}
