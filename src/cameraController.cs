/*
 * Places and turns the main camera relative to the character. Each frame, Update casts a ray and
 * checks two boxes behind the character, pulls the camera's local z forward when they find
 * geometry, and eases it back when they are clear. CameraRotation pitches the camera from
 * TouchPad.OnTouchPadY within clamped limits. Coroutines blend between the standard and shoulder
 * positions, fly the camera up on death, and shake it on hits. camPos is the shared state: Update
 * only writes the position in Standart, and the shoulder blend starts from or ends at the
 * obstacle-adjusted curCamPos.
 */
using System.Collections;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class cameraController : MonoBehaviour
{
	public Vector3 ShootModeOffPos;
	public Vector3 ShootModeOnPos;

	[HideInInspector]
	public cameraPosition camPos;	
	[HideInInspector]
	public bool camShake;

	private float timeCam = 0.2f; // время изменения позиции при прицеливании
	private float timeCamC; // время двигания камеры при прицеливании
	private float speedCameraRotation = 10f; // угловая скорость вращения камеры игрока
	private float downLimit = 30f; // угол вниз вращения камеры
	private float upLimit = 330f; // угол вверх вращения камеры
	private Quaternion downLimitQ;
	private Quaternion upLimitQ;
	private Vector3 vecRot = Vector3.zero;
	private Vector3 curCamPos;
	private float speedCamBarr = 2f;
	private Vector3 checkBack = new Vector3(0f, 0f, -1f);
	private Vector3 boxHSize = new Vector3(0.35f, 0.05f, 0.25f);

	void Start()
	{
		// timeCamC is the reciprocal, so timer * timeCamC turns remaining time 0.2..0 into a lerp
		// factor 1..0.
		timeCamC = 1f / timeCam;
		downLimitQ = Quaternion.Euler(downLimit, 0f, 0f);
		upLimitQ = Quaternion.Euler(upLimit, 0f, 0f);
		curCamPos = ShootModeOffPos;
		TouchPad.OnTouchPadY += CameraRotation;
		healthScript.OnDeathCharacter += OnDeath;
	}

	void Update ()
	{
		if (camPos != cameraPosition.Shoulder)
		{
			// таск проверки препятствий
			Vector3 chkPos = linksFromObjects.CharacterTrS.position;
			chkPos.y += ShootModeOffPos.y;
			RaycastHit hit;
			// The ray starts at the character raised to camera height and points backward in
			// character space; with an offset z of -3 it is 4.1 long.
			bool isH = Physics.Raycast(chkPos, linksFromObjects.CharacterTrS.TransformDirection(checkBack), out hit, -1f * (ShootModeOffPos.z - 1.1f));
			// The hit counts only when it is closer than |z - 1|, which is 4 for an offset z of
			// -3.
			bool isHD = isH && (hit.distance < Mathf.Abs(ShootModeOffPos.z - 1f));
			if (isH && isHD && curCamPos.z < -0.5f)
			{
				// The z terms cancel, so the target is 0.9 - hit.distance; a hit at 2.5 gives
				// -1.6. A camera further back snaps forward to it, and a closer one eases back at
				// speedCamBarr per second.
				float newTargPosZ = ShootModeOffPos.z - ShootModeOffPos.z + 1f - hit.distance - 0.1f;
				if (curCamPos.z < newTargPosZ)
				{
					curCamPos.z = newTargPosZ;
				}
				else if (curCamPos.z - newTargPosZ > speedCamBarr * Time.deltaTime)
				{
					curCamPos.z -= speedCamBarr * Time.deltaTime;
				}
			}
			// Boxes 0.75 and 1.25 behind the character catch close walls or floor that the ray
			// misses; they cap z at -0.5 and -1.
			bool isBoxFD = Physics.CheckBox(chkPos + linksFromObjects.CharacterTrS.TransformDirection(new Vector3(0f, 0f, -0.75f)), boxHSize, linksFromObjects.CharacterTrS.rotation);
			// проверка под полом
			bool isBoxCutFloor = Physics.CheckBox(chkPos + linksFromObjects.CharacterTrS.TransformDirection(new Vector3(0f, 0f, -1.25f)), boxHSize, linksFromObjects.CharacterTrS.rotation);

			if (isBoxFD && curCamPos.z < -0.5f)
			{
				curCamPos.z = -0.5f;
			}
			if (isBoxCutFloor && curCamPos.z < -1f)
			{
				curCamPos.z = -1f;
			}

			// clear is true only when none of the four checks found anything.
			bool clear = (!isH) & (!isHD) & (!isBoxFD) & (!isBoxCutFloor); // чтобы поменьше if-ов
			// тут по аналогии с предыдущими двумя проверками, но в сторону увелиения позиции
			if (clear && curCamPos.z > ShootModeOffPos.z)
			{
				// When nothing is in the way, the camera moves back by speedCamBarr per second and
				// snaps to the default z if it would pass it.
				curCamPos.z -= speedCamBarr * Time.deltaTime;
			}
			// если препятсьвия нету, обратно в нормаьную позицию
			if (clear && curCamPos.z < ShootModeOffPos.z)
			{
				curCamPos.z = ShootModeOffPos.z;
			}

			// The position is written only in Standart while alive, so the transition and death
			// coroutines own it in every other state.
			if ((linksFromObjects.MainCameraTr.localPosition != curCamPos) & (camPos == cameraPosition.Standart) & (linksFromObjects.HealthScrS.health > 0))
			{
				linksFromObjects.MainCameraTr.localPosition = curCamPos;
			}
		}
	}

	private void CameraRotation(float input) // метод обработки вращения камеры по вертикали
	{
		if (linksFromObjects.HealthScrS.health > 0)
		{
			vecRot.x = input * -1f * speedCameraRotation * Time.deltaTime;
			linksFromObjects.MainCameraTr.Rotate(vecRot);
			// eulerAngles.x is 0..360; below 180 is looking down. A pitch of 35 clamps to 30 and
			// 300 clamps to 330.
			float pitch = linksFromObjects.MainCameraTr.localRotation.eulerAngles.x;
			if ((pitch > downLimit) & (pitch < 180f))
			{
				linksFromObjects.MainCameraTr.localRotation = downLimitQ;
			}
			if ((pitch < upLimit) & (pitch >= 180f))
			{
				linksFromObjects.MainCameraTr.localRotation = upLimitQ;
			}
		}
	}

	/// <summary>
	/// mode true moves to the shoulder. The factor falls from 1 to 0, so Lerp(ShootModeOnPos,
	/// curCamPos, f) starts at curCamPos and ends at ShootModeOnPos; mode false runs the reverse.
	/// </summary>
	public IEnumerator ChangeCameraPositionOnShoulder(bool mode)
	{
		float timer = timeCam;

		if (mode)
		{
			camPos = cameraPosition.ToShoulder;
		}
		else
		{
			camPos = cameraPosition.ToStandart;
		}

		do
		{
			timer -= Time.deltaTime;
			// Clamping lets the last frame land exactly on factor 0 and end the loop.
			if (timer < 0f)
			{
				timer = 0f;
			}
			if (mode)
			{
				linksFromObjects.MainCameraTr.localPosition = Vector3.Lerp(ShootModeOnPos, curCamPos, (timer * timeCamC));
			}
			else
			{
				linksFromObjects.MainCameraTr.localPosition = Vector3.Lerp(curCamPos, ShootModeOnPos, (timer * timeCamC));
			}

			yield return null;
		}
		while (timer > 0);

		if (mode)
		{
			camPos = cameraPosition.Shoulder;
		}
		else
		{
			camPos = cameraPosition.Standart;
		}
	}

	// метод реагурующий на смерть игрока
	private void OnDeath()
	{
		StartCoroutine(ChangeCameraPositionOnDeath());
	}

	/// <summary>
	/// Phase one takes 1 s to reach 7 units up, looking straight down; timer is used directly as
	/// the factor because time is 1. Phase two plays the game-over sound and rises to 14 over 20 s
	/// while rolling 3 degrees per second. The roll then continues with no exit.
	/// </summary>
	public IEnumerator ChangeCameraPositionOnDeath()
	{
		Vector3 upCam1Pos = new Vector3(0f, 7f, 0f);
		Vector3 upCam2Pos = new Vector3(0f, 14f, 0f);
		Vector3 curCamP = linksFromObjects.MainCameraTr.localPosition; // текущая позиция
		Vector3 rotStat = new Vector3(0f, 0f, 3f); // направление крена
		float timer = 0f; // таймер
		float time = 1f; // время подлета
		Quaternion endRot = Quaternion.Euler(90f, 0f, 0f); // конечное положение камеры
		Quaternion curCamR = linksFromObjects.MainCameraTr.localRotation; // текущее положение камеры

		do
		{ // делаем старт на фиксированную позицию сверху игрока
			timer += Time.deltaTime;
			if (timer > time)
			{
				timer = time;
			}
			linksFromObjects.MainCameraTr.localPosition = Vector3.Lerp(curCamP, upCam1Pos, timer);
			linksFromObjects.MainCameraTr.localRotation = Quaternion.Lerp(curCamR, endRot, timer);
			yield return null;
		}
		while (timer < time);

		timer = 0f;
		time = 20f;
		linksFromObjects.CharAC.PlaySound(SoundsLibrary.GameOver);

		do
		{ // пока не закончилось действие звука, удаляемся до 2й позиции но так чтобы играл звук
			timer += Time.deltaTime;
			if (timer > time)
			{
				timer = time;
			}
			linksFromObjects.MainCameraTr.localPosition = Vector3.Lerp(upCam1Pos, upCam2Pos, timer / time);
			linksFromObjects.MainCameraTr.Rotate(rotStat * Time.deltaTime);
			yield return null;
		}
		while (timer < time);

		while (true)
		{ // когда завершилось, продолжаем вращать камеру
			linksFromObjects.MainCameraTr.Rotate(rotStat * Time.deltaTime);
			yield return null;
		}
	}

	/// <summary>
	/// Callers check camShake first, so shakes do not overlap. Each frame removes the previous
	/// frame's offset, moves the timer up to 0.15 and back to 0, and adds amt * 25 * timer. That
	/// peaks at 3.75 degrees times a random -1..1 per axis.
	/// </summary>
	public IEnumerator CameraShaking() // трясучка камеры при поподании выстрела
	{
		camShake = true;
		Vector3 rotAddShake = new Vector3(0f, 0f, 0f);	// аддитивное значение тряски
		bool upS = true; // вверх или вниз процесс тряски
		float timerShake = 0f; // таймер фазы тряски
		float timeShake = 0.15f; // время фазы тряски
		float amp = 25f; // амплитуда тряски
		Vector3 amt = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)); // множитель амлитуды

		do
		{ // очищаем аддитивное смещение предыдущего кадра
			Vector3 oldCamAngles = linksFromObjects.MainCameraTr.localEulerAngles - rotAddShake;
			rotAddShake.x = rotAddShake.y = rotAddShake.z = 0f;

			if (upS)
			{
				timerShake += Time.deltaTime;
				if (timerShake > timeShake)
				{
					timerShake = timeShake;
					upS = false;
				}
			}
			else
			{
				timerShake -= Time.deltaTime;
				if (timerShake < 0)
				{
					timerShake = 0f;
				}
			}

			if (timerShake != 0)
			{
				rotAddShake += amt * amp * timerShake;
			}
			else
			{
				// On the final frame, yaw and roll are also zeroed, leaving only the pitch.
				oldCamAngles.y = oldCamAngles.z = rotAddShake.x = rotAddShake.y = rotAddShake.z = 0f;
			}
			linksFromObjects.MainCameraTr.localEulerAngles = oldCamAngles + rotAddShake;
			yield return null;
		}
		while (timerShake > 0f);

		camShake = false;
	}
}
