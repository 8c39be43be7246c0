/*
 * Lets a spawned ragdoll body simulate for 4.5 seconds. It then freezes every rigidbody and
 * disables every collider found under it at Start, so the body lies still. getbody is the
 * rigidbody that EnemyData pushes when the zombie is shot dead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyRagdoll : MonoBehaviour
{
    Collider[] rigColliders;
    Rigidbody[] rigRigidbodies;
    private EnemyData enemyData;
    private float ragdollTime = 0.0f;

    public Rigidbody getbody;

    void Start()
    {
        rigColliders = GetComponentsInChildren<Collider>();
        rigRigidbodies = GetComponentsInChildren<Rigidbody>();

        StartCoroutine(RagdollDisable());
    }

    IEnumerator RagdollDisable()
    {
        yield return new WaitForSeconds(4.5f);
        foreach (Rigidbody rb in rigRigidbodies)
        {
            rb.isKinematic = true;
        }
        foreach (Collider col in rigColliders)
        {
            col.enabled = false;
        }
    }
}
