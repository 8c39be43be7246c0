/*
 * Turns this body part into a ragdoll piece when the character dies. Start subscribes to
 * healthScript.OnDeathCharacter. On death the handler unsubscribes, enables the part's collider,
 * makes it ignore the character's own collider, and adds a Rigidbody whose mass depends on
 * bodyPart. Every part except hips also gets a CharacterJoint with per-part twist and swing
 * limits. The joint is connected to parentRigi's Rigidbody one frame later, so Rigidbodies added
 * by other handlers of the same event already exist.
 */
using System.Collections;
using UnityEngine;

public class collidersOnRig : MonoBehaviour
{
	public enum bodyParts {hips, legUp, legDown, spine1, spine2, handUp, handDown, head}

	public bodyParts bodyPart;
	public Transform parentRigi;

	private CharacterJoint charJ;
	private Rigidbody charR;
	/// <summary>
	/// SoftJointLimit is a struct, so each assignment to a joint limit copies the current value;
	/// changing sjl.limit afterwards leaves earlier limits unchanged.
	/// </summary>
	private SoftJointLimit sjl;
	private Collider coll;


	void Start()
	{
		healthScript.OnDeathCharacter += OnDeath;
	}

	private void OnDeath()
	{
		// The event is static, so unsubscribing here makes the handler run only once.
		healthScript.OnDeathCharacter -= OnDeath;
		coll = GetComponent<Collider>();
		Physics.IgnoreCollision(GetComponent<Collider>(), linksFromObjects.CharacterTrS.GetComponent<Collider>());
		coll.enabled = true;
		charR = gameObject.AddComponent<Rigidbody>();
		if (bodyPart != bodyParts.hips)
		{
			charJ = gameObject.AddComponent<CharacterJoint>();

			switch (bodyPart)
			{
				case bodyParts.legUp:
					charR.mass = 6f;
					sjl.limit = -20f;
					charJ.lowTwistLimit = sjl;
					sjl.limit = 20f;
					charJ.highTwistLimit = sjl;
					sjl.limit = 10f;
					charJ.swing1Limit = sjl;
					sjl.limit = 0;
					charJ.swing2Limit = sjl;
					break;
				case bodyParts.legDown:
					charR.mass = 4f;
					sjl.limit = -80f;
					charJ.lowTwistLimit = sjl;
					sjl.limit = 0f;
					charJ.highTwistLimit = sjl;
					charJ.swing1Limit = sjl;
					charJ.swing2Limit = sjl;
					break;
				case bodyParts.spine1:
					charR.mass = 5f;
					sjl.limit = -20f;
					charJ.lowTwistLimit = sjl;
					sjl.limit = 20f;
					charJ.highTwistLimit = sjl;
					sjl.limit = 10;
					charJ.swing1Limit = sjl;
					sjl.limit = 0;
					charJ.swing2Limit = sjl;
					break;
				case bodyParts.spine2:
					charR.mass = 8f;
					sjl.limit = -20f;
					charJ.lowTwistLimit = sjl;
					sjl.limit = 20f;
					charJ.highTwistLimit = sjl;
					sjl.limit = 10f;
					charJ.swing1Limit = sjl;
					sjl.limit = 0;
					charJ.swing2Limit = sjl;
					break;
				case bodyParts.head:
					charR.mass = 5f;
					sjl.limit = -40f;
					charJ.lowTwistLimit = sjl;
					sjl.limit = 25f;
					charJ.highTwistLimit = sjl;
					sjl.limit = 25f;
					charJ.swing1Limit = sjl;
					sjl.limit = 0;
					charJ.swing2Limit = sjl;
					break;
				case bodyParts.handUp:
					charR.mass = 5f;
					sjl.limit = -70;
					charJ.lowTwistLimit = sjl;
					sjl.limit = 10f;
					charJ.highTwistLimit = sjl;
					sjl.limit = 50f;
					charJ.swing1Limit = sjl;
					sjl.limit = 0;
					charJ.swing2Limit = sjl;
					break;
				case bodyParts.handDown:
					charR.mass = 3f;
					sjl.limit = -90f;
					charJ.lowTwistLimit = sjl;
					sjl.limit = 0f;
					charJ.highTwistLimit = sjl;
					charJ.swing1Limit = sjl;
					charJ.swing2Limit = sjl;
					break;

			}
			if (bodyPart == bodyParts.spine2)
			{
				// Only spine2 gets a backward push. Acceleration mode ignores its mass.
				charR.AddForce(-transform.forward * 1000f, ForceMode.Acceleration);
			}
			StartCoroutine(nextFrame());
		}
		else
		{
			// Hips get only a Rigidbody and no joint, making them the root of the chain.
			charR.mass = 10f;
		}
	}

	IEnumerator nextFrame()
	{
		yield return null;
		charJ.connectedBody = parentRigi.GetComponent<Rigidbody>();
	}
}
