using UnityEngine;

/// <summary>
/// Start and Idle are empty, so this component does nothing.
/// </summary>
public class idle : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
	}

	void Idle()
	{
	}
}
