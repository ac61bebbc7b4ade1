// Stand-in for iTween: RotateTo/StopByName run on the DOTween stand-in's frame loop; PointOnPath is Catmull-Rom maths.
using System;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;

public class iTween
{
    public enum LoopType
    {
        none,
        pingPong
    }

    public enum EaseType
    {
        linear
    }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        // An odd trailing argument is silently dropped here, whereas iTween logs an error and
        // returns null when Hash gets an odd number of arguments.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Transform transform = target.transform;
        Vector3 end = transform.eulerAngles;
        end.x = args.ContainsKey("x") ? Convert.ToSingle(args["x"]) : end.x;
        end.y = args.ContainsKey("y") ? Convert.ToSingle(args["y"]) : end.y;
        end.z = args.ContainsKey("z") ? Convert.ToSingle(args["z"]) : end.z;
        float time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        Tween tween = DOTween.Make<Quaternion, Vector3, QuaternionOptions>(transform, time, DOTween.Euler(() => transform.rotation, q => transform.rotation = q, end));
        tween.id = args["name"];
        // The ease is always linear and any "easetype" entry is ignored, unlike iTween, which
        // applies it and defaults to easeOutExpo.
        tween.ease = Ease.Linear;
        if (args["looptype"] is LoopType loop && loop == LoopType.pingPong)
        {
            tween.loops = -1;
            tween.loopType = DG.Tweening.LoopType.Yoyo;
        }
    }

    public static void StopByName(GameObject target, string name)
    {
        Transform transform = target.transform;
        DOTween.KillWhere(t => ReferenceEquals(t.target, transform) && Equals(t.id, name), false);
    }

    public static Vector3 PointOnPath(Transform[] path, float percent)
    {
        return PointOnPath(Array.ConvertAll(path, t => t.position), percent);
    }

    public static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        Vector3[] pts = new Vector3[path.Length + 2];
        path.CopyTo(pts, 1);
        pts[0] = path[0] + (path[0] - path[1]);
        pts[pts.Length - 1] = path[path.Length - 1] + (path[path.Length - 1] - path[path.Length - 2]);
        int sections = pts.Length - 3;
        int current = Math.Max(0, Math.Min((int)Math.Floor(percent * sections), sections - 1));
        float u = percent * sections - current;
        Vector3 a = pts[current];
        Vector3 b = pts[current + 1];
        Vector3 c = pts[current + 2];
        Vector3 d = pts[current + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }
}
