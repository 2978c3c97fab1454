/*
 * Lets a dragged cleaning tool wipe dirt sprites tagged Wash, Jaal or Mud. Each time the tool's
 * trigger enters a patch, that patch fades by one step, and patches that fade out are counted. At
 * a per-scene count the tool loses its Drag and slides to x 7.02. Then either the next tool's
 * button is enabled or, for Mud, the level is finished through DustBin.Static. DustBin.Static must
 * be set before any patch finishes, because its click sound and nextSceneParams are used here.
 */
using UnityEngine;

public class WashScript : MonoBehaviour
{
    /// <summary>
    /// Patches this tool has finished, counted across all three tags. Each branch compares this
    /// count with its own target.
    /// </summary>
    private int _washCount;
    private UnityEngine.SceneManagement.Scene _scene;

    private void Start()
    {
        _washCount = 0;
        _scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
    }

    private void Update()
    {
    }

    private void OnTriggerEnter(Collider target)
    {
        if (target.gameObject.tag.Equals("Wash"))
        {
            // Each entry moves alpha toward 0 by Time.deltaTime*15 of the remaining gap. At 60 fps
            // (deltaTime about 0.0167) that factor is 0.25, so alpha goes 1, 0.75, 0.56 and so on,
            // and reaches 0.05 or below after 11 entries. OnTriggerEnter fires once per entry, so
            // the tool has to be moved off the patch and back on again and again. Lerp clamps t at
            // 1, so at 15 fps or slower a single entry clears the patch.
            target.GetComponent<SpriteRenderer>().color = new Color(target.GetComponent<SpriteRenderer>().color.r, target.GetComponent<SpriteRenderer>().color.g, target.GetComponent<SpriteRenderer>().color.b,
                   Mathf.Lerp(target.GetComponent<SpriteRenderer>().color.a, 0, Time.deltaTime * 15));

            if (target.GetComponent<SpriteRenderer>().color.a <= 0.05f)
            {
                GameObject.Find("Sound").GetComponent<AudioSource>().PlayOneShot(DustBin.Static._click);
                // Disabling the patch's collider stops further entries, so each patch is counted
                // only once.
                target.gameObject.GetComponent<BoxCollider>().enabled = false;
                _washCount++;
                // Every scene needs four Wash patches, after which button 2 is enabled.
                if (_washCount.Equals(4))
                {
                    Destroy(GetComponent<Drag>());
                    iTween.MoveTo(gameObject, iTween.Hash("x", 7.02f, "y", -0.58f, "time", 1.2f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
                    GameObject.Find("2").GetComponent<tk2dButton>().enabled = true;
                    GameObject.Find("2").GetComponent<Animator>().enabled = true;
                }
            }
        }
        else if (target.gameObject.tag.Equals("Jaal"))
        {
            target.GetComponent<SpriteRenderer>().color = new Color(target.GetComponent<SpriteRenderer>().color.r, target.GetComponent<SpriteRenderer>().color.g, target.GetComponent<SpriteRenderer>().color.b,
                Mathf.Lerp(target.GetComponent<SpriteRenderer>().color.a, 0, Time.deltaTime * 15));
            if (target.GetComponent<SpriteRenderer>().color.a <= 0.05f)
            {
                GameObject.Find("Sound").GetComponent<AudioSource>().PlayOneShot(DustBin.Static._click);
                target.gameObject.GetComponent<BoxCollider>().enabled = false;
                _washCount++;
                // The patch's first child is hidden at the same time.
                target.transform.GetChild(0).gameObject.SetActive(false);
                // The Jaal target is 3 in Scene-5, 4 in Scene-3, Scene-4 and Scene-6, and 2 in any
                // other scene. Equals matches only at exactly that count, so it fires once.
                if (_scene.name.Equals("Scene-5"))
                {
                    if (_washCount.Equals(3))
                    {
                        jaalWashFin();
                    }
                }
                else if (_scene.name.Equals("Scene-3") || _scene.name.Equals("Scene-6") || _scene.name.Equals("Scene-4"))
                {
                    if (_washCount.Equals(4))
                    {
                        jaalWashFin();
                    }
                }
                else
                {
                    if (_washCount.Equals(2))
                    {
                        jaalWashFin();
                    }
                }

            }
        }
        else if (target.gameObject.tag.Equals("Mud"))
        {
            target.GetComponent<SpriteRenderer>().color = new Color(target.GetComponent<SpriteRenderer>().color.r, target.GetComponent<SpriteRenderer>().color.g, target.GetComponent<SpriteRenderer>().color.b,
                Mathf.Lerp(target.GetComponent<SpriteRenderer>().color.a, 0, Time.deltaTime * 15));
            if (target.GetComponent<SpriteRenderer>().color.a <= 0.05f)
            {
                GameObject.Find("Sound").GetComponent<AudioSource>().PlayOneShot(DustBin.Static._click);
                target.gameObject.GetComponent<BoxCollider>().enabled = false;
                target.transform.GetChild(0).gameObject.SetActive(false);
                _washCount++;
                // The Mud target is 4 in Scene-3 and Scene-6, 3 in Scene-4, and 2 in any other
                // scene.
                if (_scene.name.Equals("Scene-3") || _scene.name.Equals("Scene-6"))
                {
                    if (_washCount.Equals(4))
                    {
                        mudComplete();
                    }
                }
                else if (_scene.name.Equals("Scene-4"))
                {
                    if (_washCount.Equals(3))
                    {
                        mudComplete();
                    }
                }
                else
                {
                    if (_washCount.Equals(2))
                    {
                        mudComplete();
                    }
                }


            }
        }
    }

    /// <summary>
    /// Ends the level. The tool is released and moved to x 7.02, progress is saved through
    /// DustBin.nextSceneParams, buttons 1 to 3 go to sorting order -1, the MCP particles play and
    /// the nextScene button bounces in over 1.5 s.
    /// </summary>
    private void mudComplete()
    {
        Destroy(GetComponent<Drag>());
        iTween.MoveTo(gameObject, iTween.Hash("x", 7.02f, "y", -0.58f, "time", 1.2f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
        DustBin.Static.nextSceneParams();
        GameObject.Find("1").GetComponent<SpriteRenderer>().sortingOrder = -1;
        GameObject.Find("2").GetComponent<SpriteRenderer>().sortingOrder = -1;
        GameObject.Find("3").GetComponent<SpriteRenderer>().sortingOrder = -1;
        GameObject.Find("MCP").GetComponent<ParticleSystem>().Play(true);
        iTween.MoveTo(GameObject.Find("nextScene"), iTween.Hash("x", 3.5f, "y", 1.6f, "time", 1.5f, "easetype", iTween.EaseType.easeOutBounce, "islocal", true, "oncomplete", "buttonHit", "oncompletetarget", gameObject));
        // Scene-6 also moves MORE-GAMES and star to the positions of the first and second children
        // of the object named position.
        if (_scene.name.Equals("Scene-6"))
        {
            iTween.MoveTo(GameObject.Find("MORE-GAMES"), iTween.Hash("position", GameObject.Find("position").transform.GetChild(0).position, "time", 1.5f, "easetype", iTween.EaseType.easeOutBounce, "islocal", true, "oncomplete", "true", "oncompletetarget", gameObject));
            iTween.MoveTo(GameObject.Find("star"), iTween.Hash("position", GameObject.Find("position").transform.GetChild(1).position, "time", 1.5f, "easetype", iTween.EaseType.easeOutBounce, "islocal", true, "oncomplete", "true", "oncompletetarget", gameObject));
        }
    }

    /// <summary>
    /// Releases the tool in the same way as mudComplete, then moves on to the next step by enabling
    /// button 3 and its animation, which Scene_2.clothButton later switches off again.
    /// </summary>
    private void jaalWashFin()
    {
        Destroy(GetComponent<Drag>());
        iTween.MoveTo(gameObject, iTween.Hash("x", 7.02f, "y", -0.58f, "time", 1.2f, "easetype", iTween.EaseType.easeInBack, "islocal", true));
        GameObject.Find("3").GetComponent<tk2dButton>().enabled = true;
        GameObject.Find("3").GetComponent<Animator>().enabled = true;
    }
}
