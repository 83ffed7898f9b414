/*
 * Provides a free camera for viewing the court. Button handlers move the camera by fixed steps,
 * and dragging with the left mouse button rotates it. ChangeColour cycles the court material
 * through three looks, and HideStuff toggles the UI.
 */
using UnityEngine;

public class CameraMovementHelper : MonoBehaviour {
	[SerializeField]
	private Camera camera;
	[SerializeField]
	private float speedXY;
	[SerializeField]
	private float speedZ;
	[SerializeField]
	private Material courtTexture;
	[SerializeField]
	private Texture2D grassCourtTexture;
	[SerializeField]
	private Texture2D hardCourtTexture;
	[SerializeField]
	private Color grassCourtColor;
	[SerializeField]
	private Color clayCourtColor;
	[SerializeField]
	private Color hardCourtColor;
	[SerializeField]
	private UISprite colorBox;
	[SerializeField]
	private GameObject uiContainer;

	private Transform cameraTrans;
	/// <summary>
	/// Holds 1 to 3. Start sets it to 0 and calls ChangeColour, so the first look is grass.
	/// </summary>
	private int currentColor = 0;
	private bool isHideStuff = false;
	private bool isPress = false;
	private Vector3 lastPos = Vector3.zero;

	// Use this for initialization
	void Start () {
		cameraTrans = camera.transform;
		currentColor = 0;
		ChangeColour();
	}


	public void Move(Vector3 p_distance) {
		cameraTrans.position = cameraTrans.position + p_distance;
	}

	public void Rotate(Vector3 p_angle) {
		cameraTrans.Rotate(p_angle);
	}

	public void MoveForward(UnityEngine.Object sender = null) {
		Move(cameraTrans.forward * speedZ);
	}

	public void MoveBackward(UnityEngine.Object sender = null) {
		Move(cameraTrans.forward * -speedZ);
	}

	/// <summary>
	/// Left, right, up and down move along world axes, while forward and back follow the camera's
	/// facing.
	/// </summary>
	public void MoveLeft(UnityEngine.Object sender = null) {
		Move(new Vector3(-speedXY, 0, 0));
	}

	public void MoveRight(UnityEngine.Object sender = null) {
		Move(new Vector3(speedXY, 0, 0));
	}

	public void MoveUp(UnityEngine.Object sender = null) {
		Move(new Vector3(0, speedXY, 0));
	}

	public void MoveDown(UnityEngine.Object sender = null) {
		Move(new Vector3(0, -speedXY, 0));
	}

	/// <summary>
	/// The looks are: 1, grass texture and colour; 2, grass texture with the clay colour; 3, the
	/// hard texture and colour. colorBox shows the colour of the next look.
	/// </summary>
	public void ChangeColour(UnityEngine.Object sender = null) {
		currentColor++;
		if (currentColor > 3) {
			currentColor = 1;
		}
		if (currentColor == 1) {
			courtTexture.mainTexture = grassCourtTexture;
			courtTexture.SetColor("_ColorR", grassCourtColor);
			courtTexture.SetColor("_ColorG", grassCourtColor);
			courtTexture.SetColor("_ColorB", Color.white);
			colorBox.color = clayCourtColor;
		}
		else if (currentColor == 2) {
			courtTexture.mainTexture = grassCourtTexture;
			courtTexture.SetColor("_ColorR", clayCourtColor);
			courtTexture.SetColor("_ColorG", clayCourtColor);
			courtTexture.SetColor("_ColorB", Color.white);
			colorBox.color = hardCourtColor;
		}
		else if (currentColor == 3) {
			courtTexture.mainTexture = hardCourtTexture;
			courtTexture.SetColor("_ColorR", hardCourtColor);
			courtTexture.SetColor("_ColorG", hardCourtColor);
			courtTexture.SetColor("_ColorB", Color.white);
			colorBox.color = grassCourtColor;
		}
		colorBox.alpha = 1;
	}

	public void HideStuff(UnityEngine.Object sender = null) {
		isHideStuff = !isHideStuff;
		uiContainer.SetActive(!isHideStuff);
	}

	// Update is called once per frame
	void Update () {
		// Mouse-up is handled before the UI check, so a drag that ends over a button still stops.
		if (Input.GetMouseButtonUp(0)) {
			isPress = false;
		}

		if (UIGlobal.buttonPress) return;

		if (Input.GetMouseButtonDown(0)) {
			isPress = true;
			lastPos = Input.mousePosition;
		}
		if (isPress) {
			var curPos = Input.mousePosition;
			var dif = curPos - lastPos;
			// Rotation needs more than about 2.24 pixels of movement. Vertical drag pitches and
			// horizontal drag yaws (negated) at 0.1 degrees per pixel, and roll is zeroed after
			// each step. lastPos updates only on rotation, so small moves add up.
			if (dif.sqrMagnitude > 5) {

				//rotate
				float tmp = -dif.x;
				dif.x = dif.y;
				dif.y = tmp;
				dif.z = 0;
				Rotate(dif * 0.1f);
				dif = cameraTrans.rotation.eulerAngles;
				dif.z = 0;
				cameraTrans.rotation = Quaternion.Euler(dif);
				lastPos = curPos;
			}
		}
	}
}
