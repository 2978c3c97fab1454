/*
 * Snaps dragged objects tagged PlaceItem onto their matching slot when they enter this trigger,
 * and counts each placement in the shared Scene_2.Static counters. The object's name, split at
 * '#', gives the name of the slot object that it moves to and that is later deactivated. When the
 * scene's target count is reached, Scene-2 slides the buttons named 1, 2 and 3 into view, and
 * Scene-5 turns on the item buttons.
 */
using System.Collections;
using UnityEngine;

public class Acceptor : MonoBehaviour
{
    public AudioClip _acceptor;

    private int _count;
    private string[] _nameParts;
    private bool _ispicked;
    private UnityEngine.SceneManagement.Scene _scene;

    private void Start()
    {
        _scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        _ispicked = false;
        _count = 0;
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "PlaceItem")
        {
            GameObject.Find("Sound").GetComponent<AudioSource>().PlayOneShot(_acceptor);
            _ispicked = false;
            // A name without '#' gives one part, so _nameParts[1] throws.
            _nameParts = collider.gameObject.name.Split('#');
            // For an object named lamp#2 the parts are lamp and 2, so the target is the object
            // named lamp2. Only its x and y are used, so the placed object's z stays as it was.
            Vector2 arrangePos = new Vector2(GameObject.Find(_nameParts[0] + _nameParts[1]).transform.position.x, GameObject.Find(_nameParts[0] + _nameParts[1]).transform.position.y);
            collider.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 2;

            if (_scene.name.Equals("Scene-2"))
            {
                // Scene-2 and Scene-5 keep separate counters on Scene_2.Static, and Scene_2's
                // Start sets both to zero on each scene load.
                Scene_2.Static._arrangeItemCount++;
            }
            else if (_scene.name.Equals("Scene-5"))
            {
                Scene_2.Static._arrangeItemS5++;
            }

            iTween.MoveTo(collider.gameObject, iTween.Hash("x", arrangePos.x, "y", arrangePos.y, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad, "islocal", true,
                "oncomplete", "true", "oncompletetarget", gameObject));
            Destroy(collider.gameObject.GetComponent<Drag>()); //for removing drag script
            // Removing the collider as well keeps the placed object from entering any trigger
            // again, so each object adds to the counter only once.
            Destroy(collider.gameObject.GetComponent<BoxCollider>());
            // The slot is deactivated after 1 s, by which time the 0.3 s move onto it has
            // finished.
            StartCoroutine(makeFalse(_nameParts[0], _nameParts[1]));

            if (_scene.name.Equals("Scene-2"))
            {
                // Equals(17) matches only the seventeenth placement, so the buttons are moved once
                // even if more objects arrive.
                if (Scene_2.Static._arrangeItemCount.Equals(17))
                {
                    buttonMove();
                }
            }
            else if (_scene.name.Equals("Scene-5"))
            {
                if (Scene_2.Static._arrangeItemS5.Equals(1))
                {
                    // In Scene-5 a single placement makes the buttons item1 to item3 usable and
                    // gives each one a ScaleBtnEffect.
                    for (int i = 1; i <= 3; i++)
                    {
                        GameObject.Find("item" + i).AddComponent<ScaleBtnEffect>();
                        GameObject.Find("item" + i).GetComponent<tk2dButton>().enabled = true;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Slides the three buttons to x 4 with delays of 0.5, 0.75 and 1 s, so they land one after
    /// another. Invoke finds hideDus by its name and runs it after 2 s, so renaming that method
    /// stops the call.
    /// </summary>
    private void buttonMove()
    {
        Invoke("hideDus", 2);
        iTween.MoveTo(GameObject.Find("1"), iTween.Hash("x", 4f, "y", 1.8f, "time", 1.0f,
            "delay", 0.5f, "easetype", iTween.EaseType.easeOutBounce, "oncomplete", "true", "oncompletetarget", gameObject));
        iTween.MoveTo(GameObject.Find("2"), iTween.Hash("x", 4f, "y", 0.3f, "time", 1.0f,
            "delay", 0.75f, "easetype", iTween.EaseType.easeOutBounce, "oncomplete", "true", "oncompletetarget", gameObject));
        iTween.MoveTo(GameObject.Find("3"), iTween.Hash("x", 4f, "y", -1.2f, "time", 1.0f,
            "delay", 1f, "easetype", iTween.EaseType.easeOutBounce, "oncomplete", "true", "oncompletetarget", gameObject));
    }

    IEnumerator makeFalse(string name, string num)
    {
        yield return new WaitForSeconds(1.0f);
        GameObject.Find(name + num).SetActive(false);
        _nameParts = null;
    }

    private void hideDus()
    {
        // Makes the same change as DustBin.dustBinHide: the background's first child and that
        // child's first child go to sorting order -1.
        GameObject.Find("bg").transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sortingOrder = -1;
        GameObject.Find("bg").transform.GetChild(0).GetChild(0).gameObject.GetComponent<SpriteRenderer>().sortingOrder = -1;
    }
}
