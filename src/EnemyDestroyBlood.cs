/*
 * Removes the object it sits on 0.8 seconds after it starts.
 */
using UnityEngine;

public class EnemyDestroyBlood : MonoBehaviour
{	
	void Start ()
    {
        Destroy(gameObject, 0.8f);
    }
}
