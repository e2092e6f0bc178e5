/*
 * A Unity component whose Start and Update hooks are both empty.
 */
using UnityEngine;

public class CreateRole : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
