/*
 * A floating headshot marker that eases upward toward 4 units above its spawn point, faces along
 * the camera's direction, and removes itself after 1.4 seconds.
 */
using UnityEngine;

public class EnemyHShot : MonoBehaviour
{
    Vector3 currentPos;
    Vector3 movePos;

    void Start()
    {
        currentPos = transform.position;
        movePos = currentPos;
        movePos += new Vector3(0, 4, 0);
        Destroy(gameObject, 1.4f);
    }

    void LateUpdate()
    {
        transform.forward = Camera.main.transform.forward;
    }

    void Update()
    {
        // Each frame it covers 0.4 × deltaTime of the remaining gap, so over 1.4 seconds it
        // travels about 43 percent, roughly 1.7 of the 4 units.
        transform.position = Vector3.Lerp(transform.position, movePos, Time.deltaTime * 0.4f);
    }
}
