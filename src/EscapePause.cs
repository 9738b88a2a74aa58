/*
 * Declares a component whose Start and Update bodies are both empty.
 */
using UnityEngine;

public class EscapePause : MonoBehaviour
{
	void Start()
	{

	}

	void Update()
	{

	}
}
