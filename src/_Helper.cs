/*
 * Small components and per-control state holders. AutoDestruct destroys its GameObject after the
 * length of its animation or audio clip, and DontDestroyOnLoad keeps its object across scene
 * loads. IntState, StateObject and AnimatedTextureState hold the data that CompositeControls
 * fetches through GUIUtility.GetStateObject.
 */
using UnityEngine;

[System.Serializable]
public class AutoDestruct : MonoBehaviour
{
	public bool animationEnd;
	public bool audioClipEnd;
	public new void Start()
	{
		// Each flag looks up the matching component's clip; a flag whose component is missing
		// is passed over.
		if (animationEnd && animation) Destroy(gameObject, animation.clip.length);
		if (audioClipEnd && audio) Destroy(gameObject, audio.clip.length);
	}
	/// <summary>
	/// Both flags default to true.
	/// </summary>
	public AutoDestruct()
	{
		animationEnd = true;
		audioClipEnd = true;
	}
	public void Main()
	{ }
}
[System.Serializable]
public class DontDestroyOnLoad : MonoBehaviour
{
	public new void Awake()
	{
		Object.DontDestroyOnLoad(gameObject);
	}
	public void Main()
	{ }
}
[System.Serializable]
public class IntState
{
	public int value;
	public IntState()
	{ }
}
[System.Serializable]
public class StateObject : Object
{
	public System.Object data;
	public StateObject()
	{ }
}
[System.Serializable]
public class AnimatedTextureState
{
	public Texture2D texture;
	public float timestamp;
	public int frame;
	public AnimatedTextureState()
	{ }
}
