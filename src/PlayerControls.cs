/*
 * Turns touch input into movement and tilt of a rigidbody-driven object, under the scheme held in
 * RootGameManager.instance._controls. Each frame UpdateMovements first passes every current touch
 * to GravityControls, TouchControl or RelativeControl (iCade also uses TouchControl). These record
 * one tracked finger, a target point or raw deltas, and a left/right direction. It then applies
 * that shared state for the active scheme: velocity capping for gravity, SmoothDamp toward a
 * raycast point for touches, or toward an offset point for relative. InitControls must run before
 * any update because tr, rb and childMesh are used unguarded, and SetCamera must run before
 * touches or viewport clamping use the3DCamera.
 */
using UnityEngine;

public class PlayerControls
{
	Transform tr;
	Rigidbody rb;
	Transform childMesh;

	Ray cameraTouchesRay;
	Camera the3DCamera;
	/// <summary>
	/// -1 means no finger is tracked; only a Began touch seen while it is -1 claims control, and
	/// other fingers are ignored until Ended or the periodic reset puts it back to -1.
	/// </summary>
	int fingerID = -1;
	/// <summary>
	/// Used as the Physics.Raycast layer mask; 16384 is 1 &lt;&lt; 14, so only colliders on layer
	/// 14 are hit.
	/// </summary>
	int layerTouch = 16384;

	Vector3 screenPosForRelativeControls = Vector3.zero;
	Vector2 leftRightRotationLimit;

	bool isInMovement;
	float moveX;
	float moveZ;
	float maxVelocity = 10f;
	/// <summary>
	/// Filled in InitControls (10 * 10 = 100) so the speed check compares squared magnitudes; it
	/// stays 0 until then.
	/// </summary>
	float sqrMaxVelocity;
	Vector3 velocityReference;
	/// <summary>
	/// World-space target for the Touches scheme; keeps this start value until a raycast hits, and
	/// its y is overwritten with initialPosition.y before each use.
	/// </summary>
	Vector3 lastTouch = new Vector3(0, 6.2f, 0f);
	enumShipDirection shipDirection;

	public void SetLastTouch(Vector3 _value)
	{
		this.lastTouch = _value;
	}
	public void SetCamera(Camera _value)
	{
		this.the3DCamera = _value;
	}
	public void SetShipDirection(enumShipDirection _value)
	{
		this.shipDirection = _value;
	}
	public void SetFingerID(int _value)
	{
		this.fingerID = _value;
	}
	public void SetInMovement(bool _value)
	{
		this.isInMovement = _value;
	}
	public bool GetIsInMovement()
	{
		return this.isInMovement;
	}
	public enumShipDirection GetShipDirection()
	{
		return this.shipDirection;
	}
	public void InitControls(Transform _valueTr, Rigidbody _valueRb, Transform _childMesh, Vector2 _leftRightRotationLimit)
	{
		this.tr = _valueTr;
		this.rb = _valueRb;
		this.childMesh = _childMesh;
		this.leftRightRotationLimit = _leftRightRotationLimit;

		this.sqrMaxVelocity = this.maxVelocity * this.maxVelocity;
	}
	public void UpdateMovementRigidBody()
	{
		// Forward and right are flattened to the horizontal plane and normalized so the forces
		// below never push vertically.
		Vector3 forwardPos = new Vector3(this.tr.forward.x, 0, this.tr.forward.z);
		Vector3 rightPos = new Vector3(this.tr.right.x, 0, this.tr.right.z);

		// moveX and moveZ are raw touch deltas from GravityControls; e.g. deltaPosition.x 5 at
		// deltaTime 0.02 gives 5 * 240 * 0.02 = 24 along -forward.
		this.rb.AddForce(((this.moveX * -forwardPos.normalized) * 240) * Time.deltaTime);
		this.rb.AddForce(((this.moveZ * rightPos.normalized) * 340) * Time.deltaTime);
	}
	public void UpdateMovements(Vector3 initialPosition)
	{
		// While the pointer is over UI no touch is processed, but the state already stored still
		// drives the second switch below.
		if (!UICamera.isOverUI && Input.touchCount > 0)
		{
			for (int touchid = 0; touchid < Input.touchCount; touchid++)
			{
				switch (RootGameManager.instance._controls)
				{
					case ControlType.GravityBased:
				        	GravityControls(touchid);
					break;
					case ControlType.Touches:
						TouchControl(touchid);
					break;
					case ControlType.Relative:
						RelativeControl(touchid);
					break;
					case ControlType.iCade:
				       		TouchControl(touchid);
						break;
					default:
					break;
				}
			}
		}

		// Zero on every tenth frame; the stale-finger resets below run only on those frames.
		int frame_paginate = (Time.frameCount %10); // every 10 frames
		
		switch (RootGameManager.instance._controls)
		{
			case ControlType.GravityBased:
				//limit max velocity
				if (this.rb.velocity.sqrMagnitude > this.sqrMaxVelocity)
					this.rb.velocity = this.rb.velocity.normalized * this.maxVelocity;
			// Only the nested if depends on frame_paginate; the viewport clamp below runs every
			// frame. The reset clears a finger still recorded after all touches are gone.
			if (frame_paginate == 0)
				if (Input.touchCount == 0 && fingerID != -1)
				{
					this.moveX = 0;
					this.moveZ = 0;
					this.fingerID = -1;
					this.shipDirection = enumShipDirection.None;
					this.isInMovement = false;
				}

				this.ClampPositionToScreenViewport();
				break;
			case ControlType.Touches:
			if (frame_paginate == 0)
				if (Input.touchCount == 0 && fingerID != -1)
				{
					this.fingerID = -1;
					this.isInMovement = false;
					this.shipDirection = enumShipDirection.None;
				}

				// Sign of the z offset from the target picks the direction; e.g. position z 2 and
				// target z 1 give 1 > 0.6, so Right. Offsets within ±0.6 keep the previous
				// direction.
				if (isInMovement == true)
				{
					//get direction
					Vector3 tempDirection = this.tr.position - this.lastTouch;
					
					if (tempDirection.z > 0.6f)
						this.shipDirection = enumShipDirection.Right;
					if (tempDirection.z < -0.6f)
						this.shipDirection = enumShipDirection.Left;

					//lock on Y Axis
					this.lastTouch.y = initialPosition.y;

					// velocityReference carries SmoothDamp's running velocity between frames and
					// is shared by every scheme; 0.06 is the smoothing time and 75 the speed cap.
					this.tr.position = Vector3.SmoothDamp(this.tr.position, this.lastTouch, ref velocityReference, 0.06f, 75);

					RotationMovement(this.shipDirection);
					
					// Only x is clamped, to [-13, 6.5]; z and y pass through.
					this.ClampPositionToScreenViewportTouchesControl();

					// Within 0.05 on both x and z the approach counts as done, so later frames
					// take the slower branch below.
					if (IsApproximately(this.tr.position.z, this.lastTouch.z, 0.05f) == true && IsApproximately(this.tr.position.x, this.lastTouch.x, 0.05f) == true)
					{
						this.shipDirection = enumShipDirection.None;
						this.isInMovement = false;
					}

				}
				else if (isInMovement == false)
				{
					// With no active drag the object still eases toward lastTouch at a slower 0.15
					// smoothing, and stops once within 0.15; that break leaves the switch and
					// skips the clamp.
					if (IsApproximately(this.tr.position.z, this.lastTouch.z, 0.15f) == true && IsApproximately(this.tr.position.x, this.lastTouch.x, 0.15f) == true)
					{
						this.shipDirection = enumShipDirection.None;
						break;
					}

					Vector3 tempDirection = this.tr.position - this.lastTouch;
					if (tempDirection.z > 0.6f)
						this.shipDirection = enumShipDirection.Right;
					if (tempDirection.z < -0.6f)
						this.shipDirection = enumShipDirection.Left;

					//lock on Y Axis
					this.lastTouch.y = initialPosition.y;

					this.tr.position = Vector3.SmoothDamp(this.tr.position, this.lastTouch, ref velocityReference, 0.15f, 75);

					RotationMovement(this.shipDirection);
					this.ClampPositionToScreenViewportTouchesControl();

				}
				break;
			case ControlType.Relative:
				if (frame_paginate == 0)
					if (Input.touchCount == 0 && fingerID != -1)
					{
						this.fingerID = -1;
						this.isInMovement = false;
						this.shipDirection = enumShipDirection.None;
					}

				// Slides toward the point RelativeControl set, capped at the sensitivity setting,
				// then clamps to the viewport; when not moving the object holds still.
				if (isInMovement == true)
				{
					//slide
					this.tr.position = Vector3.SmoothDamp(this.tr.position, screenPosForRelativeControls, ref velocityReference, 0.06f, RootGameManager.instance.sensitivityTouches);

					this.ClampPositionToScreenViewport();
				}
			break;
			default:
			break;
		}


	}

	/// <summary>
	/// Each call handles one touch index; the phase checks are separate ifs, so a touch is tested
	/// against all of them.
	/// </summary>
	void GravityControls(int touchid)
	{
		if (Input.GetTouch(touchid).phase == TouchPhase.Began && fingerID == -1)
		{
			this.fingerID = Input.GetTouch(touchid).fingerId;
			this.shipDirection = enumShipDirection.None;
		}

		if (Input.GetTouch(touchid).phase == TouchPhase.Moved) //move
		{
			if (fingerID == Input.GetTouch(touchid).fingerId)
			{
				// A horizontal delta beyond ±2 pixels tilts the mesh, while the looser ±0.3 test
				// below decides whether the deltas become force.
				if (Input.GetTouch(touchid).deltaPosition.x > 2f)
				{
					this.shipDirection = enumShipDirection.Right;
					RotationMovement(this.shipDirection);
				}

				if (Input.GetTouch(touchid).deltaPosition.x < -2f)
				{
					this.shipDirection = enumShipDirection.Left;
					RotationMovement(this.shipDirection);
				}

				// Deltas within ±0.3 on both axes leave moveX and moveZ at their last values.
				if (Input.GetTouch(touchid).deltaPosition.x > 0.3f || Input.GetTouch(touchid).deltaPosition.x < -0.3f || Input.GetTouch(touchid).deltaPosition.y > 0.3f || Input.GetTouch(touchid).deltaPosition.y < -0.3f)
				{
					isInMovement = true;

					this.moveX = Input.GetTouch(touchid).deltaPosition.x;
					this.moveZ = Input.GetTouch(touchid).deltaPosition.y;
				}
			}
		}
		if (Input.GetTouch(touchid).phase == TouchPhase.Ended) //up
		{
			if (fingerID == Input.GetTouch(touchid).fingerId)
			{
				isInMovement = false;
				this.moveX = 0;
				this.moveZ = 0;
				this.fingerID = -1;
				this.shipDirection = enumShipDirection.None;
			}
		}
		// A finger held still zeroes the force but keeps ownership, so the next Moved still
		// counts.
		if (Input.GetTouch(touchid).phase == TouchPhase.Stationary) //stationary
		{
			if (fingerID == Input.GetTouch(touchid).fingerId)
			{
				isInMovement = false;
				this.moveX = 0;
				this.moveZ = 0;
				this.shipDirection = enumShipDirection.None;
			}
		}
	}

	/// <summary>
	/// Each raycast aims 130 pixels above the touch on screen and looks up to 250 units on
	/// layerTouch; a miss leaves lastTouch unchanged.
	/// </summary>
	void TouchControl(int touchid)
	{
		if (Input.GetTouch(touchid).phase == TouchPhase.Began && this.fingerID == -1)
		{
			this.isInMovement = false;
			this.fingerID = Input.GetTouch(touchid).fingerId;
			this.shipDirection = enumShipDirection.None;

			cameraTouchesRay = the3DCamera.ScreenPointToRay(new Vector3(Input.GetTouch(touchid).position.x, Input.GetTouch(touchid).position.y + 130, 0));
			RaycastHit hit;
			if (Physics.Raycast(cameraTouchesRay, out hit, 250f, layerTouch))
				lastTouch = hit.point;
		}
		
		if (Input.GetTouch(touchid).phase == TouchPhase.Moved) //move
		{
			if (fingerID == Input.GetTouch(touchid).fingerId)
			{	
				// Jitter under 0.6 pixels on both axes neither marks movement nor moves the
				// target.
				if (Input.GetTouch(touchid).deltaPosition.x > 0.6f || Input.GetTouch(touchid).deltaPosition.x < -0.6f || Input.GetTouch(touchid).deltaPosition.y > 0.6f || Input.GetTouch(touchid).deltaPosition.y < -0.6f)
				{
					this.isInMovement = true;

					cameraTouchesRay = the3DCamera.ScreenPointToRay(new Vector3(Input.GetTouch(touchid).position.x, Input.GetTouch(touchid).position.y + 130, 0));
					RaycastHit hit;
					if (Physics.Raycast(cameraTouchesRay, out hit, 250f, layerTouch))
						lastTouch = hit.point;
				}

				if (Input.GetTouch(touchid).deltaPosition.x > 1.5f)
				{
					this.shipDirection = enumShipDirection.Right;
					RotationMovement(this.shipDirection);
				}

				if (Input.GetTouch(touchid).deltaPosition.x < -1.5f)
				{
					this.shipDirection = enumShipDirection.Left;
					RotationMovement(this.shipDirection);
				}
			}
		}

		// The last raycast on release updates the target, which the not-moving branch of
		// UpdateMovements keeps easing toward.
		if (Input.GetTouch(touchid).phase == TouchPhase.Ended) //up
		{
			if (fingerID == Input.GetTouch(touchid).fingerId)
			{
				this.fingerID = -1;
				this.isInMovement = false;
				
				cameraTouchesRay = the3DCamera.ScreenPointToRay(new Vector3(Input.GetTouch(touchid).position.x, Input.GetTouch(touchid).position.y + 130f, 0));
				RaycastHit hit;
				if (Physics.Raycast(cameraTouchesRay, out hit, 250f, layerTouch))
					lastTouch = hit.point;

				this.shipDirection = enumShipDirection.None;
			}
		}
		
		if (Input.GetTouch(touchid).phase == TouchPhase.Stationary) //stationary
		{
			if (fingerID == Input.GetTouch(touchid).fingerId)
			{
				this.isInMovement = false;

				cameraTouchesRay = the3DCamera.ScreenPointToRay(new Vector3(Input.GetTouch(touchid).position.x, Input.GetTouch(touchid).position.y + 130f, 0));
				RaycastHit hit;
				if (Physics.Raycast(cameraTouchesRay, out hit, 250f, layerTouch))
					lastTouch = hit.point;

				this.shipDirection = enumShipDirection.None;
			}
		}

	}

	/// <summary>
	/// The target is the current position offset by this frame's delta, not the finger's screen
	/// position: screen x drives world z (subtracted) and screen y drives world x (times 2.5).
	/// </summary>
	void RelativeControl(int touchid)
	{
		if (Input.GetTouch(touchid).phase == TouchPhase.Began && this.fingerID == -1)
		{
			this.isInMovement = false;
			this.fingerID = Input.GetTouch(touchid).fingerId;
			this.shipDirection = enumShipDirection.None;
		}
		
		if (Input.GetTouch(touchid).phase == TouchPhase.Moved) //move
		{
			if (fingerID == Input.GetTouch(touchid).fingerId)
			{
				// E.g. position (0, y, 5) and delta (3, 2) give target z 5 - 3 = 2 and x 0 + 2 *
				// 2.5 = 5; an axis under 0.7 keeps its current coordinate.
				if (Input.GetTouch(touchid).deltaPosition.x > 0.7f || Input.GetTouch(touchid).deltaPosition.x < -0.7f )
				{
					this.isInMovement = true;

					screenPosForRelativeControls.z = tr.position.z - Input.GetTouch(touchid).deltaPosition.x;
				}
				else
					screenPosForRelativeControls.z = this.tr.position.z;


				if (Input.GetTouch(touchid).deltaPosition.y > 0.7f || Input.GetTouch(touchid).deltaPosition.y < -0.7f )
				{
					this.isInMovement = true;

					screenPosForRelativeControls.x = tr.position.x + Input.GetTouch(touchid).deltaPosition.y * 2.5f;
				}
				else
					screenPosForRelativeControls.x = this.tr.position.x;


				screenPosForRelativeControls.y = this.tr.position.y;


				if (Input.GetTouch(touchid).deltaPosition.x > 1.5f)
				{
					this.shipDirection = enumShipDirection.Right;
					RotationMovement(this.shipDirection);
				}
				
				if (Input.GetTouch(touchid).deltaPosition.x < -1.5f)
				{
					this.shipDirection = enumShipDirection.Left;
					RotationMovement(this.shipDirection);
				}
				
			}
		}
		
		if (Input.GetTouch(touchid).phase == TouchPhase.Ended) //up
		{
			if (fingerID == Input.GetTouch(touchid).fingerId)
			{
				this.fingerID = -1;
				this.isInMovement = false;
				
				this.shipDirection = enumShipDirection.None;
			}
		}
		
		if (Input.GetTouch(touchid).phase == TouchPhase.Stationary) //stationary
		{
			if (fingerID == Input.GetTouch(touchid).fingerId)
			{
				this.isInMovement = false;
				
				this.shipDirection = enumShipDirection.None;
			}
		}
	}

	/// <summary>
	/// Holding a or d steps x by 0.1 per call and tilts the mesh; there is no clamp or smoothing
	/// here.
	/// </summary>
	void MovementJoystick()
	{
		if (Input.GetKey("a"))
		{
			this.shipDirection = enumShipDirection.Left;
			RotationMovement(this.shipDirection);

			this.tr.position = new Vector3(this.tr.position.x - 0.1f, this.tr.position.y, this.tr.position.z);
		}

		if (Input.GetKey("d"))
		{

			this.shipDirection = enumShipDirection.Right;
			RotationMovement(this.shipDirection);
			
			this.tr.position = new Vector3(this.tr.position.x + 0.1f, this.tr.position.y, this.tr.position.z);
		}

	}

	/// <summary>
	/// Strict comparison: a difference equal to tolerance counts as not close.
	/// </summary>
	bool IsApproximately (float a, float b, float tolerance)
	{
		return Mathf.Abs(a - b) < tolerance;
	}

	void ClampPositionToScreenViewportTouchesControl()
	{
		float x = Mathf.Clamp(this.tr.position.x, -13f, 6.5f);
		float y = this.tr.position.y;
		float z = this.tr.position.z;

		this.tr.position = new Vector3(x, y, z);

	}

	/// <summary>
	/// Maps viewport points (0.05, 0.05), (0.95, 0.05) and (0.05, 0.85) to world space at the
	/// object's camera depth, giving one corner and two edge vectors. It then projects the object's
	/// offset onto each edge and limits each fraction to [0, 1]. For example, a point 1.5 edge
	/// lengths along zAxis lands on its far end, and a negative projection becomes 0 through
	/// Mathf.Max.
	/// </summary>
	void ClampPositionToScreenViewport()
	{
		var p = this.tr.position;

		float d = Mathf.Abs(this.the3DCamera.transform.InverseTransformPoint(p).z);
		var bl = new Vector3(0.05f, 0.05f, d);
		var br = new Vector3(0.95f, 0.05f, d);
		var tl = new Vector3(0.05f, 0.85f, d);

		var bottomLeftPoint = this.the3DCamera.ViewportToWorldPoint(bl);
		var bottomRightPoint = this.the3DCamera.ViewportToWorldPoint(br);
		var topLeftPoint = this.the3DCamera.ViewportToWorldPoint(tl);

		var xAxis = topLeftPoint - bottomLeftPoint;
		var zAxis = bottomRightPoint - bottomLeftPoint;

		var p0 = bottomLeftPoint;

		var p0p = p - p0;

		var xProjectionOnzAxis = Mathf.Max(0, Vector3.Dot(p0p, zAxis)) / zAxis.sqrMagnitude * zAxis;
		var zProjectionOnxAxis = Mathf.Max(0, Vector3.Dot(p0p, xAxis)) / xAxis.sqrMagnitude * xAxis;

		xProjectionOnzAxis = Mathf.Clamp01(xProjectionOnzAxis.magnitude / zAxis.magnitude) * zAxis;
		zProjectionOnxAxis = Mathf.Clamp01(zProjectionOnxAxis.magnitude / xAxis.magnitude) * xAxis;

		var np = zProjectionOnxAxis + xProjectionOnzAxis + p0;

		// The rebuilt point lies on the camera-facing plane, so the original height is restored.
		np.y = this.tr.position.y;

		// Non-kinematic bodies are moved through rb.position so the physics state follows the
		// clamp.
		if (this.rb.isKinematic == true)
			this.tr.position = np;
		else
			this.rb.position = np;

	}
	/// <summary>
	/// Lerps the child mesh toward an x-axis Euler angle (limit.x for Right, limit.y for Left) by 5
	/// * deltaTime per call, e.g. 0.1 at 0.02 s; None leaves the tilt as it is.
	/// </summary>
	void RotationMovement(enumShipDirection theDirection)
	{
		//rotation movement
		if (theDirection == enumShipDirection.Right)
			this.childMesh.localRotation = Quaternion.Lerp(this.childMesh.localRotation, Quaternion.Euler(new Vector3(this.leftRightRotationLimit.x, 0, 0)), 5 * Time.deltaTime);
		else if (theDirection == enumShipDirection.Left)
			this.childMesh.localRotation = Quaternion.Lerp (this.childMesh.localRotation, Quaternion.Euler(new Vector3(this.leftRightRotationLimit.y, 0, 0)), 5 * Time.deltaTime);
	}
}
