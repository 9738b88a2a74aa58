/*
 * Placeholder MonoBehaviour whose Start and Update hooks contain no code.
 */
using UnityEngine;

public class AboutMenu : MonoBehaviour {
    void Start () {
    
    }
    
    void Update () {
    
    }

}
