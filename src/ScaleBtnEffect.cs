using UnityEngine;

/// <summary>
/// Pulses the button's scale without end to show that it can be tapped; Scene_2.arrangRomeItems stops
/// it.
/// </summary>
public class ScaleBtnEffect : MonoBehaviour
{
    private void Start()
    {
        iTween.ScaleTo(gameObject, iTween.Hash("x", 1.1f, "y", 1.1f, "time", 0.5f, "looptype", iTween.LoopType.pingPong));
    }
}
