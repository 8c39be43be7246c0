/*
 * Drives the locomotion animator from the cross-platform input axes each frame and turns the
 * character from horizontal touch-pad drags. shootScript.OnEndChangeShootMode switches speed
 * between its run and shoot values. Here speed only chooses how the animator inputs are scaled.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class lookMove : MonoBehaviour
{
	private Animator anim;
	private float speed;
	private float axisX;
	private float axisY;
	private float speedCameraRotation = 10f; // угловая скорость вращения камеры игрока
	private float speedRun = 4f;
	private float speedShoot = 2f;
	private Vector3 vecRot = Vector3.zero;

	void Start ()
	{
		anim = GetComponent<Animator>();
		speed = speedRun;
		shootScript.OnEndChangeShootMode += ChangeSpeed;
		TouchPad.OnTouchPadX += CharacterRotationOnControl; // подписываемся на тачпад на событие вращение
	}

	void Update ()
	{
		axisX = CrossPlatformInputManager.GetAxis ("Horizontal");
		axisY = CrossPlatformInputManager.GetAxis ("Vertical");
		// Backward input is capped at -0.5, so Forward bottoms out at -1 when running and -0.35 in
		// shoot mode.
		if (axisY < -0.5f) 
		{
			axisY = -0.5f;
		}
		if (speed == speedRun)
		{
			anim.SetFloat(AnimHashes.Parameters.Forward, axisY * 2f);
			anim.SetFloat(AnimHashes.Parameters.Sideway, axisX);
		}
		else
		{
			anim.SetFloat(AnimHashes.Parameters.Forward, axisY * 0.7f);
			anim.SetFloat(AnimHashes.Parameters.Sideway, axisX * 0.7f);
		}
	}

	private void CharacterRotationOnControl(float input) // метод обработки вращения камеры
	{
		// Yaw in degrees is input times 10 per second, applied in the character's local space.
		vecRot.y = input * Time.deltaTime * speedCameraRotation;
		transform.Rotate(vecRot);
	}

	private void ChangeSpeed(bool mode)
	{
		if (mode)
		{
			speed = speedShoot;
		}
		else
		{
			speed = speedRun;
		}
	}
}
