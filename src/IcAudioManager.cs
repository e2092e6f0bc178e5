using UnityEngine;

/// <summary>
/// Only Unity's empty Start and Update hooks.
/// </summary>
public class IcAudioManager : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{

	}
}
