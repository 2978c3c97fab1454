/*
 * Holds the per-scene state and button methods for the cleaning levels, and publishes itself as
 * Scene_2.Static when Start runs. Start caches the Waste objects, the cleaner sprites under
 * Equipments and, in Scene-2 and Scene-5, the slot sprites under placedObjects, and it sets the
 * placement counters that Acceptor increments to zero. The three cleaner methods form a chain with
 * WashScript: each one arms a single cleaner and its dirt colliders and switches off its own
 * button. WashScript then enables buttons 2 and 3 as each stage of dirt is wiped. arrangRomeItems
 * counts item taps and, at the scene's target, moves the buttons named 1 to 3 on screen.
 */
using UnityEngine;

public class Scene_2 : MonoBehaviour
{
    public AudioClip _click;
    [HideInInspector]
    public GameObject[] wasteElements;
    [HideInInspector]
    public SpriteRenderer[] _referenceItems;

    [HideInInspector]
    public string _objName;
    [HideInInspector]
    public string num;
    /// <summary>
    /// Placements that Acceptor counts in Scene-2; reaching 17 brings the buttons in.
    /// </summary>
    [HideInInspector]
    public int _arrangeItemCount;
    /// <summary>
    /// Placements that Acceptor counts in Scene-5, where a single placement is enough.
    /// </summary>
    [HideInInspector]
    public int _arrangeItemS5;

    public static Scene_2 Static;
    /// <summary>
    /// The order comes from GetComponentsInChildren, which also includes a SpriteRenderer on
    /// Equipments itself if it has one. The cloth, cleaner and sweeper methods use indices 0, 1 and
    /// 2, so reordering that hierarchy changes which tool each button arms.
    /// </summary>
    private SpriteRenderer[] _cleaners;
    private int itemCounter;
    private UnityEngine.SceneManagement.Scene _scene;

    private void Start()
    {
        Static = this;
        _scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        itemCounter = 0;
        _cleaners = GameObject.Find("Equipments").transform.GetComponentsInChildren<SpriteRenderer>();
        _arrangeItemCount = _arrangeItemS5 = 0;
        wasteElements = GameObject.FindGameObjectsWithTag("Waste");
        if (_scene.name.Equals("Scene-2") || _scene.name.Equals("Scene-5"))
        {
            _referenceItems = GameObject.Find("placedObjects").transform.GetComponentsInChildren<SpriteRenderer>();
        }
    }

    private void Update()
    {
    }

    /// <summary>
    /// Straightens the chair, draws it at sorting order 3 and hides the hand hint. It disables the
    /// chair button so it can't be pressed again, then makes each cached waste object animated and
    /// draggable.
    /// </summary>
    private void chairReset()
    {
        GameObject.Find("Sound").GetComponent<AudioSource>().PlayOneShot(_click);
        iTween.RotateTo(GameObject.Find("Chair"), iTween.Hash("z", 0, "time", 0.1f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
        GameObject.Find("Chair").GetComponent<SpriteRenderer>().sortingOrder = 3;
        GameObject.Find("hand").GetComponent<SpriteRenderer>().sortingOrder = -1;
        GameObject.Find("Chair").GetComponent<tk2dButton>().enabled = false;
        foreach (GameObject part in wasteElements)
        {
            part.GetComponent<Animator>().enabled = true;
            part.AddComponent<Drag>();
        }
    }

    /// <summary>
    /// Arms the cleaner at index 2 with Drag and enables the colliders under MudWash so they can be
    /// wiped, then disables button 1 and stops its animation. WashScript enables button 2 after
    /// four Wash patches are cleared.
    /// </summary>
    private void sweeperButton()
    {
        GameObject.Find("Sound").GetComponent<AudioSource>().PlayOneShot(_click);
        _cleaners[2].gameObject.GetComponent<Animator>().enabled = true;
        _cleaners[2].gameObject.AddComponent<Drag>();
        foreach (BoxCollider part in GameObject.Find("MudWash").transform.GetComponentsInChildren<BoxCollider>())
        {
            part.enabled = true;
        }
        GameObject.Find("1").GetComponent<tk2dButton>().enabled = false;
        GameObject.Find("1").GetComponent<Animator>().enabled = false;
    }

    /// <summary>
    /// Arms the cleaner at index 1 together with the Jaal colliders. WashScript's jaalWashFin later
    /// enables button 3.
    /// </summary>
    private void cleanerButton()
    {
        GameObject.Find("Sound").GetComponent<AudioSource>().PlayOneShot(_click);
        _cleaners[1].gameObject.GetComponent<Animator>().enabled = true;
        _cleaners[1].gameObject.AddComponent<Drag>();
        foreach (BoxCollider part in GameObject.Find("Jaal").transform.GetComponentsInChildren<BoxCollider>())
        {
            part.enabled = true;
        }
        GameObject.Find("2").GetComponent<tk2dButton>().enabled = false;
        GameObject.Find("2").GetComponent<Animator>().enabled = false;
    }

    /// <summary>
    /// Arms the cleaner at index 0 together with the MudCloth colliders. WashScript's mudComplete
    /// ends the level.
    /// </summary>
    private void clothButton()
    {
        GameObject.Find("Sound").GetComponent<AudioSource>().PlayOneShot(_click);
        _cleaners[0].gameObject.GetComponent<Animator>().enabled = true;
        _cleaners[0].gameObject.AddComponent<Drag>();
        foreach (BoxCollider part in GameObject.Find("MudCloth").transform.GetComponentsInChildren<BoxCollider>())
        {
            part.enabled = true;
        }
        GameObject.Find("3").GetComponent<tk2dButton>().enabled = false;
        GameObject.Find("3").GetComponent<Animator>().enabled = false;
    }

    /// <summary>
    /// Stops the tapped item's tween, resets its scale to 1 and its rotation to 0, and counts the
    /// tap. Scene-3 reacts at the second tap and Scene-5 at the first. Because the == test matches
    /// only once, later taps just add to the count, and other scenes only count.
    /// </summary>
    private void arrangRomeItems(int num)
    {
        GameObject.Find("Sound").GetComponent<AudioSource>().PlayOneShot(_click);
        iTween.Stop(GameObject.Find("item" + num));
        GameObject.Find("item" + num).GetComponent<tk2dButton>().enabled = false;
        GameObject.Find("item" + num).transform.localScale = new Vector3(1f, 1f, 1f);
        itemCounter++;
        GameObject.Find("item" + num).transform.localRotation = Quaternion.Euler(0f, 0f, 0f);

        if (_scene.name.Equals("Scene-3"))
        {
            if (itemCounter == 2)
            {
                StartCoroutine(DustBin.Static.dustBinHide());
                // These x positions, -3.95 here and 4 in Scene-5, match the layouts DustBin uses
                // for Scene-4 and Scene-6.
                iTween.MoveTo(GameObject.Find("1"), iTween.Hash("x", -3.95f, "y", 1.8f, "time", 1.0f,
                  "delay", 0.5f, "easetype", iTween.EaseType.easeOutBounce, "oncomplete", "true", "oncompletetarget", gameObject));
                iTween.MoveTo(GameObject.Find("2"), iTween.Hash("x", -3.95f, "y", 0.3f, "time", 1.0f,
                    "delay", 0.75f, "easetype", iTween.EaseType.easeOutBounce, "oncomplete", "true", "oncompletetarget", gameObject));
                iTween.MoveTo(GameObject.Find("3"), iTween.Hash("x", -3.95f, "y", -1.2f, "time", 1.0f,
                    "delay", 1f, "easetype", iTween.EaseType.easeOutBounce, "oncomplete", "true", "oncompletetarget", gameObject));
            }
        }
        else if (_scene.name.Equals("Scene-5"))
        {
            if (itemCounter == 1)
            {
                StartCoroutine(DustBin.Static.dustBinHide());
                iTween.MoveTo(GameObject.Find("1"), iTween.Hash("x", 4f, "y", 1.8f, "time", 1.0f,
                    "delay", 0.5f, "easetype", iTween.EaseType.easeOutBounce, "oncomplete", "true", "oncompletetarget", gameObject));
                iTween.MoveTo(GameObject.Find("2"), iTween.Hash("x", 4f, "y", 0.3f, "time", 1.0f,
                    "delay", 0.75f, "easetype", iTween.EaseType.easeOutBounce, "oncomplete", "true", "oncompletetarget", gameObject));
                iTween.MoveTo(GameObject.Find("3"), iTween.Hash("x", 4f, "y", -1.2f, "time", 1.0f,
                    "delay", 1f, "easetype", iTween.EaseType.easeOutBounce, "oncomplete", "true", "oncompletetarget", gameObject));
            }
        }

    }

    /// <summary>
    /// Both this method and rateUs open a fixed store page through Application.OpenURL.
    /// </summary>
    private void moreGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

    private void rateUs()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.tidyupgame&hl=en");
    }
}
