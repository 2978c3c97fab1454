// Stand-in for 2D Toolkit's tk2dButton, which can't be had here: a tap on it while it is enabled sends
// its message, with its argument where it has one, to its target object.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
    public GameObject target;
    public string message;
    public object argument;

    private void OnMouseDown()
    {
        if (enabled)
        {
            target.SendMessage(message, argument);
        }
    }
}
