/*
 * Takes dragged objects tagged Waste into the bin, animates them falling in and counts them, then
 * starts the scene's next phase once the count reaches that scene's target. DustBin.Static is
 * assigned in Start, and WashScript and Scene_2 use it for the click sound, for saving progress
 * and for hiding the bin, so Start must have run before they use it. In Scene-2 and Scene-5 the
 * next phase enables the Acceptor slots listed in Scene_2.Static._referenceItems. In the other
 * scenes it puts buttons or the next-scene button on screen.
 */
using System.Collections;
using UnityEngine;

public class DustBin : MonoBehaviour
{
    public AudioClip _click;
    public AudioClip inDustBin;
    /// <summary>
    /// The value that nextSceneParams writes to the Active_Levels preference.
    /// </summary>
    public int _sceneIndex;
    public static DustBin Static;

    /// <summary>
    /// The number of waste objects received in this scene; nextScene compares it with the scene's
    /// target.
    /// </summary>
    private int _count;
    private UnityEngine.SceneManagement.Scene _scene;

    private void Start()
    {
        Static = this;
        _count = 0;
        _scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
    }

    private void Update()
    {
    }

    private void OnTriggerEnter(Collider target)
    {

        if (target.gameObject.tag.Equals("Waste"))
        {
            GameObject.Find("Sound").GetComponent<AudioSource>().PlayOneShot(inDustBin);
            // Disabling the collider first means the object can't enter the trigger again, so it
            // is counted only once.
            target.gameObject.GetComponent<BoxCollider>().enabled = false;
            _count++;

            if (target.GetComponent<Drag>() != null)
            {
                Destroy(target.GetComponent<Drag>());
            }

            //for dust falling
            transform.GetChild(1).gameObject.SetActive(true);
            // makeFalse turns the dust effect child off again once its particle system's duration
            // has passed. Invoke finds makeFalse by its name.
            Invoke("makeFalse", transform.GetChild(1).GetComponent<ParticleSystem>().duration);

            // The move takes 1.5 s and the bouncing rotation takes 2 s. itemHide waits 2.5 s, so
            // both have ended before the object is pushed to sorting order -1.
            iTween.MoveTo(target.gameObject, iTween.Hash("position", GameObject.Find("front").transform.position,
                "time", 1.5f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
            iTween.RotateBy(target.gameObject, iTween.Hash("z", 6, "time", 2f, "easetype", iTween.EaseType.easeOutBounce, "islocal", true));

            StartCoroutine(itemHide(target.gameObject));

            // Each branch hides its hint hand and passes the scene's waste total: 10 in Scene-3
            // and Scene-5, 7 in Scene-4, and 8 in Scene-2 and in every other scene, Scene-1 and
            // Scene-6 included.
            if (_scene.name.Equals("Scene-3"))
            {
                GameObject.Find("hand").GetComponent<SpriteRenderer>().sortingOrder = -1;
                nextScene(10);
            }
            else if (_scene.name.Equals("Scene-4"))
            {
                GameObject.Find("hand").GetComponent<SpriteRenderer>().sortingOrder = -1;
                nextScene(7);
            }
            else if (_scene.name.Equals("Scene-2"))
            {
                GameObject.Find("handDust").GetComponent<SpriteRenderer>().sortingOrder = -1;
                nextScene(8);
            }
            else if (_scene.name.Equals("Scene-5"))
            {
                GameObject.Find("handDust").GetComponent<SpriteRenderer>().sortingOrder = -1;
                nextScene(10);
            }
            else
            {
                GameObject.Find("hand").GetComponent<SpriteRenderer>().sortingOrder = -1;
                nextScene(8);
            }
        }

    }

    IEnumerator itemHide(GameObject item)
    {
        yield return new WaitForSeconds(2.5f);
        item.GetComponent<SpriteRenderer>().sortingOrder = -1;
    }

    private void makeFalse()
    {
        transform.GetChild(1).gameObject.SetActive(false);
    }

    /// <summary>
    /// Acts only when the count equals the target exactly. With a target of 8, the eighth object
    /// starts the next phase, and any ninth object does nothing here.
    /// </summary>
    private void nextScene(int count)
    {
        if (_count.Equals(count))
        {
            // Scene-1 ends at this point: progress is saved, the particle effect named MCP plays
            // and the nextScene button bounces in.
            if (_scene.name.Equals("Scene-1"))
            {
                nextSceneParams();
                GameObject.Find("MCP").GetComponent<ParticleSystem>().Play(true);
                iTween.MoveTo(GameObject.Find("nextScene"), iTween.Hash("x", 3.5f, "y", 1.6f, "time", 1.0f, "easetype", iTween.EaseType.easeOutBounce, "islocal", true, "oncomplete", "buttonHit", "oncompletetarget", gameObject));
            }
            else if (_scene.name.Equals("Scene-2") || _scene.name.Equals("Scene-5"))
            {
                // Scene-2 and Scene-5 switch to arranging. Every PlaceItem object gets its
                // animator and a Drag component, and the Acceptor on each reference slot is
                // enabled.
                foreach (GameObject part in GameObject.FindGameObjectsWithTag("PlaceItem"))
                {
                    part.GetComponent<Animator>().enabled = true;
                    part.AddComponent<Drag>();
                }

                foreach (SpriteRenderer item in Scene_2.Static._referenceItems)
                {
                    item.gameObject.GetComponent<Acceptor>().enabled = true;
                }
            }
            else if (_scene.name.Equals("Scene-3"))
            {
                // Scene-3 makes the item1 and item2 buttons usable and adds a ScaleBtnEffect to
                // each.
                for (int i = 1; i <= 2; i++)
                {
                    GameObject.Find("item" + i).AddComponent<ScaleBtnEffect>();
                    GameObject.Find("item" + i).GetComponent<tk2dButton>().enabled = true;
                }
            }
            else if (_scene.name.Equals("Scene-4"))
            {
                // Scene-4 and Scene-6 both hide the bin after 2 s and bounce buttons 1 to 3 in
                // with delays of 0.5, 0.75 and 1 s. Scene-4 lines them up at x -3.95 and Scene-6
                // at x 4.
                StartCoroutine(dustBinHide());
                iTween.MoveTo(GameObject.Find("1"), iTween.Hash("x", -3.95f, "y", 1.8f, "time", 1.0f,
                  "delay", 0.5f, "easetype", iTween.EaseType.easeOutBounce, "oncomplete", "buttonHit", "oncompletetarget", gameObject));
                iTween.MoveTo(GameObject.Find("2"), iTween.Hash("x", -3.95f, "y", 0.3f, "time", 1.0f,
                    "delay", 0.75f, "easetype", iTween.EaseType.easeOutBounce, "oncomplete", "buttonHit", "oncompletetarget", gameObject));
                iTween.MoveTo(GameObject.Find("3"), iTween.Hash("x", -3.95f, "y", -1.2f, "time", 1.0f,
                    "delay", 1f, "easetype", iTween.EaseType.easeOutBounce, "oncomplete", "buttonHit", "oncompletetarget", gameObject));
            }
            else if (_scene.name.Equals("Scene-6"))
            {
                StartCoroutine(dustBinHide());
                iTween.MoveTo(GameObject.Find("1"), iTween.Hash("x", 4f, "y", 1.8f, "time", 1.0f,
                    "delay", 0.5f, "easetype", iTween.EaseType.easeOutBounce, "oncomplete", "buttonHit", "oncompletetarget", gameObject));
                iTween.MoveTo(GameObject.Find("2"), iTween.Hash("x", 4f, "y", 0.3f, "time", 1.0f,
                    "delay", 0.75f, "easetype", iTween.EaseType.easeOutBounce, "oncomplete", "buttonHit", "oncompletetarget", gameObject));
                iTween.MoveTo(GameObject.Find("3"), iTween.Hash("x", 4f, "y", -1.2f, "time", 1.0f,
                    "delay", 1f, "easetype", iTween.EaseType.easeOutBounce, "oncomplete", "buttonHit", "oncompletetarget", gameObject));
            }
        }
    }

    private void nextButtonHit()
    {
        GameObject.Find("Sound").GetComponent<AudioSource>().PlayOneShot(_click);
        AdsManager._adsManager.interstitialAd();
        UnityEngine.SceneManagement.SceneManager.LoadScene("levelSelection");
    }

    /// <summary>
    /// Raises the unlocked-level mark only when the level being played is at or past it. With
    /// Active_Levels 3, Selected_Level 3 and _sceneIndex 4, it stores 4. Replaying with
    /// Selected_Level 2 leaves the 3 unchanged. A key that is missing reads as 0 from GetInt.
    /// </summary>
    public void nextSceneParams()
    {
        if (PlayerPrefs.GetInt("Active_Levels") <= PlayerPrefs.GetInt("Selected_Level"))
        {
            PlayerPrefs.SetInt("Active_Levels", _sceneIndex);  //set scene no here
        }

    }

    /// <summary>
    /// Public so that Scene_2 can start it through DustBin.Static. After 2 s it sends the
    /// background's first child and that child's first child to sorting order -1.
    /// </summary>
    public IEnumerator dustBinHide()
    {
        yield return new WaitForSeconds(2f);
        GameObject.Find("bg").transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sortingOrder = -1;
        GameObject.Find("bg").transform.GetChild(0).GetChild(0).gameObject.GetComponent<SpriteRenderer>().sortingOrder = -1;
    }
}
