// Stand-in for iTween, which can't be had here: a tween is a component on its target, moved on in its
// Update with plain linear easing. Only the calls that the game's scripts and ScaleBtnEffect make.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutQuad, easeInBack, easeOutBounce }

    /// <summary>
    /// This lacks iTween's loop value.
    /// </summary>
    public enum LoopType { none, pingPong }

    private Hashtable _args;
    private Func<Transform, Vector3> _get;
    private Action<Transform, Vector3> _set;
    private Func<Vector3, Vector3> _goal;
    private Vector3 _from, _to;
    private float _elapsed;
    private bool _begun;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        // "position" counts only as a Vector3 here; iTween also accepts a Transform there.
        start(target, args, t => t.position, (t, v) => t.position = v,
            from => args["position"] is Vector3 position ? position : axes(args, from));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        start(target, args, t => t.localScale, (t, v) => t.localScale = v, from => axes(args, from));
    }

    /// <summary>
    /// "z" is the angle in degrees.
    /// </summary>
    public static void RotateTo(GameObject target, Hashtable args)
    {
        rotate(target, args, from => axes(args, from));
    }

    /// <summary>
    /// "z" is the number of whole turns.
    /// </summary>
    public static void RotateBy(GameObject target, Hashtable args)
    {
        rotate(target, args, from => new Vector3(from.x, from.y, from.z + 360 * number(args, "z", 0)));
    }

    /// <summary>
    /// Ends the object's tweens where they stand.
    /// </summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.components.OfType<iTween>().ToArray())
        {
            Destroy(tween);
        }
    }

    private static void start(GameObject target, Hashtable args, Func<Transform, Vector3> get, Action<Transform, Vector3> set, Func<Vector3, Vector3> goal)
    {
        iTween tween = target.AddComponent<iTween>();
        tween._args = args;
        tween._get = get;
        tween._set = set;
        tween._goal = goal;
    }

    private static void rotate(GameObject target, Hashtable args, Func<Vector3, Vector3> goal)
    {
        start(target, args, t => t.localRotation.eulerAngles, (t, v) => t.localRotation = Quaternion.Euler(v.x, v.y, v.z), goal);
    }

    private static Vector3 axes(Hashtable args, Vector3 from)
    {
        return new Vector3(number(args, "x", from.x), number(args, "y", from.y), number(args, "z", from.z));
    }

    private static float number(Hashtable args, string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    private void Update()
    {
        _elapsed += Time.deltaTime;
        float delay = number(_args, "delay", 0);
        if (_elapsed < delay)
        {
            return;
        }
        if (!_begun)
        {
            _begun = true;
            _from = _get(transform);
            _to = _goal(_from);
        }

        float part = (_elapsed - delay) / number(_args, "time", 1);
        if (_args["looptype"] is LoopType.pingPong)
        {
            _set(transform, Vector3.Lerp(_from, _to, 1 - Math.Abs(part % 2 - 1)));
            return;
        }
        _set(transform, Vector3.Lerp(_from, _to, part));
        if (part >= 1)
        {
            Destroy(this);
            if (_args["oncomplete"] is string message)
            {
                (_args["oncompletetarget"] as GameObject ?? gameObject).SendMessage(message);
            }
        }
    }
}
