/*
 * On Start, opens the Soomla store example window through ExampleWindow.OpenWindow.
 */
using UnityEngine;
using Soomla.Store;

namespace Soomla.Store.Example {
    public class Example : MonoBehaviour {
    
        void Start () {
            ExampleWindow.OpenWindow();
        }
    
    }
}
