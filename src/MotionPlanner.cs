/*
 * Builds arrays of Frame poses: an interpolated path between two poses, and a run of identical
 * copies of one pose.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MotionPlanner
{
    /// <summary>
    /// Tạo path nội suy giữa start và end.
    /// </summary>
    public Frame[] GeneratePath(Frame start, Frame end, int steps)
    {
        Frame[] path = new Frame[steps];
        for (int i = 0; i < steps; i++)
        {
            // t runs from 0 to 1, so the first entry equals start and the last equals end; for
            // example, steps 5 gives t values 0, 0.25, 0.5, 0.75 and 1.
            float t = (float)i / (steps - 1);
            path[i] = new Frame
            {
                Position = Vector3.Lerp(start.Position, end.Position, t),
                Rotation = Quaternion.Slerp(start.Rotation, end.Rotation, t)
            };
        }
        return path;
    }
    public Frame[] RepeatFrame(Frame f, int count)
    {
        var list = new List<Frame>();
        for (int i = 0; i < count; i++)
            list.Add(new Frame { Position = f.Position, Rotation = f.Rotation });
        return list.ToArray();
    }
}
