// Stand-in for the iTween tween plug-in: MoveBy and RotateBy add a tween to the object that,
// after its delay, moves it by "x" (in its own axes) or turns it by "z" (fractions of a whole
// turn about its own z axis) over "time" seconds with its ease, then sends "oncomplete" (a method
// name, private ones too) to the scripts on "oncompletetarget".
using System.Collections;
using UnityEngine;
using UnityStandIn;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInOutSine }

    private Vector3 move;
    private float turn;
    private float delay;
    private float time;
    private float elapsed;
    private float done;
    private string oncomplete;
    private GameObject oncompletetarget;

    /// <summary>Readies an object for tweens; nothing to prepare here.</summary>
    public static void Init(GameObject target) { }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        Add(target, args).move = new Vector3(Get(args, "x"), 0, 0);
    }

    public static void RotateBy(GameObject target, Hashtable args)
    {
        Add(target, args).turn = Get(args, "z") * 360f;
    }

    private static float Get(Hashtable args, string key)
    {
        return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : 0f;
    }

    private static iTween Add(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.delay = Get(args, "delay");
        tween.time = args.ContainsKey("time") ? Get(args, "time") : 1f;
        tween.oncomplete = args["oncomplete"] as string;
        tween.oncompletetarget = args["oncompletetarget"] as GameObject ?? target;
        return tween;
    }

    /// <summary>easeInOutSine: slow at both ends.</summary>
    private static float Ease(float t)
    {
        return -0.5f * ((float)System.Math.Cos(System.Math.PI * t) - 1f);
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay) { return; }
        float t = time <= 0 ? 1f : System.Math.Min(1f, (elapsed - delay) / time);
        float step = Ease(t) - done;
        done += step;
        transform.Translate(move * step, Space.Self);
        transform.Rotate(Vector3.forward, turn * step, Space.Self);
        if (t < 1f) { return; }
        Destroy(this);
        if (oncomplete == null || oncompletetarget == null) { return; }
        foreach (MonoBehaviour b in oncompletetarget.transform.GetComponents<MonoBehaviour>())
        {
            Engine.Send(b, oncomplete);
        }
    }
}
