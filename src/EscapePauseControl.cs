/*
 * Placeholder MonoBehaviour whose Start and Update hooks contain no code.
 */
using UnityEngine;

public class EscapePauseControl : MonoBehaviour {



    void Start () {
    
    }
    

    void Update () {
    
    }
}
