// Stand-in for DOTween's Sequence: a timeline of nested tweens, intervals and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		sealed class Item
		{
			internal float at;
			internal Tween tween;
			internal TweenCallback callback;
		}

		readonly List<Item> items = new List<Item>();
		float lastAt;
		float lastPos = -1f;
		int lastLoop;

		internal Sequence()
		{
			ease = Ease.Linear;
		}

		void Add(Item item)
		{
			int i = items.Count;
			while (i > 0 && items[i - 1].at > item.at)
				i--;
			items.Insert(i, item);
			lastAt = item.at;
		}

		public Sequence Append(Tween t)
		{
			return Insert(duration, t);
		}

		public Sequence Join(Tween t)
		{
			return Insert(lastAt, t);
		}

		public Sequence Insert(float atPosition, Tween t)
		{
			// This stub never checks whether the tween is killed or already nested; DOTween logs
			// an error and leaves such a tween out.
			t.parent = this;
			if (t.loops < 0)
				t.loops = 1;
			Add(new Item { at = atPosition, tween = t });
			duration = Math.Max(duration, atPosition + t.delay + t.FullDuration);
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			lastAt = duration;
			duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			return InsertCallback(duration, callback);
		}

		public Sequence InsertCallback(float atPosition, TweenCallback callback)
		{
			Add(new Item { at = atPosition, callback = callback });
			duration = Math.Max(duration, atPosition);
			return this;
		}

		internal override void Apply(float loopTime, int loop, bool callbacks)
		{
			if (loop != lastLoop)
			{
				lastLoop = loop;
				if (loopType == LoopType.Restart)
					ResetItems();
			}
			float pos = duration * EasedTime(loopTime, loop);
			float prev = lastPos;
			lastPos = pos;
			foreach (Item item in items.ToArray())
			{
				if (!active)
					return;
				if (item.callback != null)
				{
					if (callbacks && ((prev < item.at && item.at <= pos) || (pos < item.at && item.at <= prev)))
						TweenManager.Fire(item.callback);
					continue;
				}
				Tween t = item.tween;
				if (TweenManager.IsDead(t.target))
					continue;
				float local = pos - item.at - t.delay;
				if (local < 0f)
				{
					if (t.started && (t.position > 0f || t.complete))
						t.Reset();
					continue;
				}
				if (t.complete && local >= t.FullDuration)
					continue;
				t.Render(local, callbacks);
			}
		}

		void ResetItems()
		{
			for (int i = items.Count - 1; i >= 0; i--)
				if (items[i].tween != null)
					items[i].tween.Reset();
			lastPos = -1f;
		}

		internal override void Reset()
		{
			ResetItems();
			lastLoop = 0;
			position = 0f;
			complete = false;
			playFired = false;
		}
	}
}
