/*
 * Drives a tutorial zombie through its EnemyData component. A group-walk enemy heads for a fixed
 * point, then stops, idles and turns toward the player. Any other enemy keeps re-targeting a
 * second fixed point until its task becomes "eatMeat". From then on it turns toward its
 * destination and plays the eating animation once within 1 unit. Update does nothing once
 * enemyDead is set, and Awake must fetch EnemyData before Start uses it.
 */
using UnityEngine;

public class EnemyTutorial : MonoBehaviour {

	private EnemyData enemyData;

	public bool zombieTutorialGroupWalk;

	void Awake () {
		enemyData = GetComponent<EnemyData> ();
	}
	
	void Start () {
		// With updatePosition off, the agent plans paths but leaves the transform alone, so Update
		// feeds the transform's position back as nextPosition every frame.
		enemyData.enemyAgent.updatePosition = false;
		enemyData.enemyAgent.speed = 1; 
		if (zombieTutorialGroupWalk) {
			EnemyStartWalk ();
		}
		if (!zombieTutorialGroupWalk) {
			EnemyRunToPlayer ();
		}
	}

	void Update () {
		if (enemyData.enemyDead) {
			return;
		}
		enemyData.enemyAgent.nextPosition = transform.position;

		if (zombieTutorialGroupWalk && Vector3.Distance (enemyData.enemyDestination, gameObject.GetComponent<Transform> ().position) < 2) {
			enemyData.enemyAgent.Stop ();
			enemyData.AnimSetIdle ();
			RotateToPlayer ();
		}

		// Re-issued every frame until the task switches to "eatMeat".
		if (!zombieTutorialGroupWalk && enemyData.enemyTask != "eatMeat") {
			EnemyRunToPlayer ();
		}

		if (enemyData.enemyTask == "eatMeat") {
			float dist = Vector3.Distance (enemyData.enemyDestination, gameObject.GetComponent<Transform> ().position);
			// Between 1.5 and 2.5 units from the destination the enemy turns toward it; inside 1
			// unit it stops and eats.
			if (dist < 2.5f && dist > 1.5f) {
				Vector3 direction = enemyData.enemyDestination - enemyData.enemyCurrentPos.position;
				Quaternion rotation = Quaternion.LookRotation (direction);
				// Zeroing x and z keeps only the y and w parts, a turn about the vertical axis.
				rotation.x = 0;
				rotation.z = 0;
				enemyData.enemyCurrentPos.rotation =  Quaternion.Slerp (enemyData.enemyCurrentPos.rotation, rotation, Mathf.Clamp01(3f * Time.maximumDeltaTime));
			}

			if (Vector3.Distance (enemyData.enemyDestination, gameObject.GetComponent<Transform> ().position) < 1) {
				enemyData.enemyAgent.Stop ();
				enemyData.AnimSetEatMeat ();
			}
		}
	}

	void EnemyStartWalk () {
		Vector3 targetPos = new Vector3 (10.3f, 10.82f, 71.45f);
		enemyData.enemyAgent.SetDestination (targetPos);
		enemyData.enemyAgent.Resume ();
		enemyData.AnimSetRun ();
		enemyData.enemyDestination = targetPos;
	}

	void RotateToPlayer () {
		Vector3 direction = enemyData.playerPosition.position - enemyData.enemyCurrentPos.position;
		Quaternion rotation = Quaternion.LookRotation (direction);
		rotation.x = 0;
		rotation.z = 0;
		enemyData.enemyCurrentPos.rotation =  Quaternion.Slerp (enemyData.enemyCurrentPos.rotation, rotation, Mathf.Clamp01(3f * Time.maximumDeltaTime));
	}

	void EnemyRunToPlayer () {
		Vector3 targetPos = new Vector3 (22.25f, 10.82f, 64.77f);
		enemyData.enemyAgent.SetDestination (targetPos);
		enemyData.enemyAgent.Resume ();
		enemyData.AnimSetRun ();
	}
}
