/*
 * Displays one avatar model for inspection. Start records this object's starting position and
 * rotation, which Update uses when turning the model and when resetting. LoadNewModel replaces the
 * model with one built from the AvatarDB entry, and OnGUI shows the message stored when that build
 * fails.
 */
using UnityEngine;
using STAR;
using STAR.Res;
using STAR.Entity;

public class CAModelViewer : MonoBehaviour
{
	/// <summary>
	/// Null means no error; OnGUI draws the box only while this holds text.
	/// </summary>
	private string errorMsg;
	private Vector3 originalPosition;
	private Quaternion originalRotation;

	public GameObject model;
	private float rotateX, rotateY;
	public float rotateSpeed = 45.0f;

	// Use this for initialization
	void Start()
	{
		originalPosition = transform.position;
		originalRotation = transform.rotation;
	}

	void LoadNewModel(uint id)
	{
		if (model != null)
			Destroy(model);
		try
		{
			// An exception from either the lookup or GenerateFull lands in the catch. The previous
			// model has already been destroyed by then.
			model = Singleton<AvatarDB>.Instance.FindModel(id).GenerateFull();
			errorMsg = null;
		}
		catch (System.Exception)
		{
			errorMsg = string.Format("Model {0} Not Found", id);
		}
	}
	
	public static bool SaveToModelView(uint id)
	{
		return false;
	}

	// Update is called once per frame
	void Update()
	{
		if (model == null) return;

		float tempSpeed = rotateSpeed;

		if (Input.GetMouseButton(0))
		{
			rotateX += Input.GetAxis("Mouse X") * rotateSpeed;
			rotateY += Input.GetAxis("Mouse Y") * rotateSpeed;
			Quaternion x = Quaternion.AngleAxis(rotateX, Vector3.up);
			Quaternion y = Quaternion.AngleAxis(rotateY, Vector3.left);
			// The angles accumulate across drags and the rotation is rebuilt from them each frame.
			// The yaw is about up, the pitch about left, and both are relative to this object's
			// starting rotation. For example, with rotateSpeed 45 and Mouse X 0.2, the yaw grows
			// by 9 degrees.
			model.transform.rotation = originalRotation * x * y;
		}
		if (Input.GetMouseButtonUp(1))
		{
			model.transform.rotation = Quaternion.identity;
			transform.position = originalPosition;
		}

		float scroll = Input.GetAxisRaw("Mouse ScrollWheel");
		transform.position -= Vector3.forward * scroll * tempSpeed;
	}

	void OnGUI()
	{
		if (errorMsg != null)
		{
			GUI.Box(new Rect(10, 200, 500, 30), errorMsg);
		}
	}
}
