/*
 * Turns each deck sprite into a one-axis interval, then sorts and merges overlapping intervals
 * into disjoint runs.
 */
using UnityEngine;
using System.Collections;using System.Collections.Generic;

public class Segment
{
	public enum Mode {Vertical, Horizontal};
	public float start, end;
	public Segment(UISprite uis, Mode m)
	{
		// Vertical intervals start at the parent's y, while horizontal intervals are centred on
		// the parent's x.
		if (m == Mode.Vertical)
		{
			start = uis.transform.parent.localPosition.y;
			end = start + uis.transform.localScale.y;
		}
		else
		{
			start = uis.transform.parent.localPosition.x - uis.transform.localScale.x/2;
			end = start + uis.transform.localScale.x;
		}
	}

	public float len {get {return end - start;}}

	public static List<Segment> getSegments(UISprite[] uis, Mode m)
	{
		List<Segment> segs = new List<Segment>(uis.Length);
		for (int i=0; i<uis.Length; i++)
		{
			segs.Add(new Segment(uis[i], m));
		}
		segs.Sort
		(
			(a,b) =>
			{
				if (a.start < b.start) return -1;
				if (a.start == b.start) return 0;
				return 1;
			}
		);
		List<Segment> res = new List<Segment>();

		// Needs at least one sprite. A segment starting at or before the current run's end joins
		// the run, which takes that segment's end. For example, [0,80], [60,140] and [200,280]
		// give [0,140] and [200,280].
		Segment last = segs[0];
		for (int i=1; i<uis.Length; i++)
		{
			if (segs[i].start <= last.end) {last.end = segs[i].end;}
			else
			{
				res.Add (last);
				last = segs[i];
			}
			
		}
		res.Add (last);
		return res;
	}
}
