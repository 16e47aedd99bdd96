/*
 * Plays the dead clip at 1.5x speed, then destroys the object after the clip's unscaled length.
 */
using UnityEngine;

public class SkeletonScript : MonoBehaviour
{
	void Start ()
	{
		animation["dead"].speed = 1.5f;
		animation.Play("dead");
		Invoke("DestroySkeleton", animation["dead"].length);
	}
	
	void DestroySkeleton()
	{
		Destroy(gameObject);
	}
}
