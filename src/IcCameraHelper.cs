/*
 * Unity component whose Start, Update and OnDrawGizmos methods have empty bodies.
 */
using UnityEngine;

public class IcCameraHelper : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	void OnDrawGizmos()
	{
	}
}
