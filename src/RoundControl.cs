using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoundControl: MonoBehaviour
{
	/// <summary>
	/// Rotation Speed Limit by per frame
	/// </summary>
	public float maxSpeed;

	/// <summary>
	/// Rotation drag coeffient
	/// </summary>
	public float drag = 4;

	/// <summary>
	/// Blur motor start speed
	/// </summary>
	public float blurStartSpeed = 10;

	/// <summary>
	/// At What speed will the blur motor reach its maximum
	/// </summary>
	public float blurCompleteInterval = 40;

	/// <summary>
	/// Results of wheel round
	/// </summary>
	public string[] divisionResults;

	/// <summary>
	/// Results of wheel color round
	/// </summary>
	public Color[] divisionResultsColor;

	/// <summary>
	/// Divisions panel
	/// </summary>
	public Image uiResultPanel;

	/// <summary>
	/// Divisions text
	/// </summary>
	public Text uiResultText;

	// Last move direction.
	Vector3 lastDirection;
	// Whether the wheel is currently held by the mouse
	bool isGrabbed;
	// How hard was the mouse flick
	float dynamism;

	// Circular tamponnig last 5 speed stats
	float[] lastVelocities = new float[5];
	// Tamponning counter
	int writeIndex;

	// Wheel round material
	Material myMaterial;

	// Directions from wheel center to divisions
	List<Vector3> divisionDirections;

	// Representing the division the wheel pin is currently pointing at
	int currentDivision;

	// Click sound motor is located here
	AudioSource clickSoundSource;

	// Tracking variable that represent rotating motion
	bool onRotate;

	void Awake()
	{
		myMaterial = GetComponent<Renderer>().material;
		clickSoundSource = GetComponent<AudioSource>();
		divisionDirections = new List<Vector3>();
	}

	/// <summary>
	/// Division i sits at i * 360 / count degrees around the up axis; an empty results array gives
	/// an infinite angle and no divisions.
	/// </summary>
	void Start()
	{
		// Depending on the number of divisions in the wheel define the angle between each section.
		float angle = 360.0f / divisionResults.Length;
		for (int i = 0; i < divisionResults.Length; i++)
		{
			divisionDirections.Add(new Vector3(Mathf.Cos(i * angle * Mathf.Deg2Rad), 0, Mathf.Sin(i * angle * Mathf.Deg2Rad)));
		}

		// Alpha of panel and text must be 0 before spin.
		uiResultPanel.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		uiResultText.color = new Color(uiResultText.color.r, uiResultText.color.g, uiResultText.color.b, 0.0f);
	}

	void FixedUpdate()
	{
		// Grabbing is ignored while a counted spin is still running.
		if (Input.GetKey(KeyCode.Mouse0) && !onRotate) // Function activated when the mouse is pressed
		{
			RaycastHit wheelHitInfo;
			Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(mouseRay, out wheelHitInfo, 1000))
			{
				if (wheelHitInfo.collider.tag == "HerzRound") // Fonksiyon çarkın rayı ile temas halindeyse çalışır.
				{
					Vector3 newDirection = Vector3.ProjectOnPlane(wheelHitInfo.point - transform.position, Vector3.up);
					// The first contact frame only records a direction, so it adds no rotation.
					if (!isGrabbed)// Eğer ilk temaslandıysa
					{
						lastDirection = newDirection;
						isGrabbed = true;
					}

					// Calculate and clamp dynamism value by multiping sign of result (to rotate right or left) and angle)
					dynamism = Vector3.Angle(newDirection, lastDirection) * Mathf.Sign(Vector3.Cross(newDirection.normalized, -lastDirection.normalized).y);
					dynamism = Mathf.Clamp(dynamism, -maxSpeed, maxSpeed);

					// Run the spinner with our "dynamism" value
					transform.Rotate(transform.up, // direction
									 dynamism, // angle
									 Space.World); // rotate in world space
					lastDirection = newDirection;

					// Update circular managed "last 5 speed stats"
					lastVelocities[writeIndex] = dynamism;
					writeIndex = (int)Mathf.Repeat(writeIndex + 1, 5);
					// Skips the coast-down below so a held wheel does not keep its speed on top of
					// the drag.
					return;
				}
				else
					isGrabbed = false;
			}
			else
				isGrabbed = false;
		}

		// isGrabbed is false when the mouse is not moveing above the wheel
		isGrabbed = false;

		// Continue to rotate if dynamism value is not reach zero (Reduce the value of dynamism faster depending on the speed)
		transform.Rotate(transform.up, // direction
						 dynamism, // angle
						 Space.World); // rotate in world space
		// Drag is in degrees per second squared: with drag 4 and a 0.02 s step, speed falls by
		// 0.08 per step and lands on exactly 0, which the stop check relies on.
		dynamism = Mathf.MoveTowards(dynamism, 0, (drag * Time.fixedDeltaTime)); // drag coeffient
	}

	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Mouse0) && !onRotate)
		{
			// Take the strongest of the "last 5 speed stats"
			dynamism = Mathf.Abs(Mathf.Min(lastVelocities)) > Mathf.Abs(Mathf.Max(lastVelocities)) ? Mathf.Min(lastVelocities) : Mathf.Max(lastVelocities);
			lastVelocities = new float[5]; // clean for new stats
		}

		// Change material "Speed Rate" with dynamism and make sure the range is valid
		if (myMaterial)
			myMaterial.SetFloat("_SpeedRate", Mathf.Clamp01((Mathf.Abs(dynamism) - blurStartSpeed) / blurCompleteInterval));

		// Chossing division closest to spinner
		float minAngle = float.MaxValue;
		int minAngleItem = 0;
		// The pin is the object's right axis; the nearest division direction is the one it points
		// at.
		for (int i = 0; i < divisionDirections.Count; i++)
		{
			float angle = Vector3.Angle(transform.right, divisionDirections[i]);
			if (angle < minAngle) // accept by angle
			{
				minAngle = angle;
				minAngleItem = i;
			}
		}
		if (currentDivision != minAngleItem) // if closest division has changed
		{
			// Volume scales with speed but never drops under 0.4, so slow last clicks stay
			// audible.
			clickSoundSource.PlayOneShot(clickSoundSource.clip, Mathf.Clamp(Mathf.Abs(dynamism) / maxSpeed, 0.4f, 1.0f));
			currentDivision = minAngleItem;
		}

		// Closing first bool for rotating
		if (!onRotate && Mathf.Abs(dynamism) > maxSpeed / 2)
			onRotate = true;

		// Closing second bool when rotating stop
		if (onRotate && dynamism == 0)
		{
			// Showing result to user
			StartCoroutine(ShowResultOnUI());

			onRotate = false;
		}
	}

	/// <summary>
	/// Runs until the next mouse press, so the panel stays visible until then.
	/// </summary>
	IEnumerator ShowResultOnUI()
	{
		// Alpha of panel and text must be 0 before fading in.
		uiResultPanel.color = new Color(divisionResultsColor[currentDivision].r, divisionResultsColor[currentDivision].g, divisionResultsColor[currentDivision].b, 0.0f);
		uiResultText.color = new Color(uiResultText.color.r, uiResultText.color.g, uiResultText.color.b, 0.0f);

		// Showing result of spinning to front of spinner
		uiResultText.text = divisionResults[currentDivision];

		// Fade in until the user clicks
		while (!Input.GetKeyDown(KeyCode.Mouse0))
		{
			uiResultPanel.color = new Color(uiResultPanel.color.r, uiResultPanel.color.g, uiResultPanel.color.b, uiResultPanel.color.a + Time.deltaTime);
			uiResultText.color = new Color(uiResultText.color.r, uiResultText.color.g, uiResultText.color.b, uiResultText.color.a + Time.deltaTime);

			yield return null;
		}

		// Clean up "last 5 speed stats" for prevent repositioning
		lastVelocities = new float[5];

		// Clean up panel
		uiResultPanel.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		uiResultText.color = new Color(uiResultText.color.r, uiResultText.color.g, uiResultText.color.b, 0.0f);
	}
}
