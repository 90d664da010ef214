/*
 * Orbits the camera around target. In the editor, dragging with the left mouse button rotates the
 * view and the scroll wheel zooms. Elsewhere, a single-touch drag rotates and there is no zoom. x
 * is yaw and y is pitch, clamped to the limits. The camera is placed at rotation × (0, 1,
 * -distance) + target.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Orbit with zoom")]
public partial class MouseOrbit : MonoBehaviour
{
	public Transform target;
	public float distance = 5f;
	public float xSpeed = 120f;
	public float ySpeed = 120f;
	public float yMinLimit = -20f;
	public float yMaxLimit = 80f;
	public float distanceMin = 0.5f;
	public float distanceMax = 15f;
	private float x;
	private float y;
	private bool isEditor;
	private Touch touch;

	private void Start()
	{
		// Starts from the current rotation so the first drag does not snap the camera.
		Vector3 eulerAngles = transform.eulerAngles;
		this.x = eulerAngles.y;
		this.y = eulerAngles.x;
		if (Application.isEditor)
		{
			this.isEditor = true;
		}
	}

	private void LateUpdate()
	{
		if (this.isEditor)
		{
			if (this.target && Input.GetMouseButton(0))
			{
				// In the editor, yaw also scales with distance. At distance 5 and xSpeed 120, one
				// axis unit turns 120 × 5 × 0.02 = 12 degrees.
				this.x += Input.GetAxis("Mouse X") * this.xSpeed * this.distance * 0.02f;
				this.y -= Input.GetAxis("Mouse Y") * this.ySpeed * 0.02f;
				this.y = MouseOrbit.ClampAngle(this.y, this.yMinLimit, this.yMaxLimit);
				Quaternion rotation = Quaternion.Euler(this.y, this.x, 0f);
				// Scrolling changes distance by 5 per axis unit, clamped to the range 0.5 to 15.
				this.distance = Mathf.Clamp(this.distance - Input.GetAxis("Mouse ScrollWheel") * 5f, this.distanceMin, this.distanceMax);
				Vector3 offset = new Vector3(0f, 1f, -this.distance);
				Vector3 position = rotation * offset + this.target.position;
				transform.rotation = rotation;
				transform.position = position;
			}
		}
		else if (this.target && Input.touchCount == 1)
		{
			// Only a moving touch changes the view. Stationary, began or ended touches leave it as
			// it is.
			if (Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				this.touch = Input.GetTouch(0);
				this.x += this.touch.deltaPosition.x * this.xSpeed * 0.02f;
				this.y -= this.touch.deltaPosition.y * this.ySpeed * 0.02f;
				this.y = MouseOrbit.ClampAngle(this.y, this.yMinLimit, this.yMaxLimit);
				Quaternion rotation = Quaternion.Euler(this.y, this.x, 0f);
				Vector3 offset = new Vector3(0f, 1f, -this.distance);
				Vector3 position = rotation * offset + this.target.position;
				transform.rotation = rotation;
				transform.position = position;
			}
		}
	}

	/// <summary>
	/// Wraps the angle by 360 once, then clamps it. For example, -370 becomes -10, which lies
	/// inside -20 to 80.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360f)
		{
			angle += 360f;
		}
		if (angle > 360f)
		{
			angle -= 360f;
		}
		return Mathf.Clamp(angle, min, max);
	}
}
