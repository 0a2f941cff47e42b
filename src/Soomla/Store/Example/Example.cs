/*
 * Opens the example window as soon as this component starts.
 */
using Soomla;
using Soomla.Store;
using UnityEngine;

namespace Soomla.Store.Example
{

    public class Example : MonoBehaviour
    {

        void Start()
        {
            ExampleWindow.OpenWindow();
        }
    }
}
