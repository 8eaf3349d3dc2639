// Stand-in for Unity 4's legacy Animation, AnimationState, AnimationClip and AnimationCurve. Clips are art: a name never added is a blank clip of length 0.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default, Once, Loop }

	public enum AnimationBlendMode { Blend, Additive }

	public class AnimationCurve
	{
		float timeStart, valueStart, timeEnd, valueEnd;

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			AnimationCurve c = new AnimationCurve();
			c.timeStart = timeStart;
			c.valueStart = valueStart;
			c.timeEnd = timeEnd;
			c.valueEnd = valueEnd;
			return c;
		}

		public float Evaluate(float time)
		{
			if (timeEnd <= timeStart) return valueEnd;
			float f = Mathf.Clamp01((time - timeStart) / (timeEnd - timeStart));
			return valueStart + (valueEnd - valueStart) * f;
		}
	}

	public class AnimationClip : Object
	{
		public float length;
		internal AnimationCurve positionX;

		// Only a curve on localPosition.x is applied.
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			if (propertyName == "localPosition.x") positionX = curve;
		}
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public float speed = 1;
		public float time;
		public float weight;
		public bool enabled;
		public AnimationBlendMode blendMode;
		public WrapMode wrapMode;

		public float length { get { return clip.length; } }

		public float normalizedTime
		{
			get { return clip.length > 0 ? time / clip.length : 1; }
			set { time = value * clip.length; }
		}
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		List<AnimationState> queued = new List<AnimationState>();
		public WrapMode wrapMode;

		public AnimationState this[string name]
		{
			get
			{
				if (!states.ContainsKey(name))
				{
					AnimationClip blank = new AnimationClip();
					blank.name = name;
					AddClip(blank, name);
				}
				return states[name];
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState state = new AnimationState();
			state.clip = clip;
			states[newName] = state;
		}

		// A state that is still playing starts again from its beginning.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			foreach (AnimationState other in states.Values)
			{
				if (other != state) other.enabled = false;
			}
			queued.Clear();
			if (state.enabled) state.time = state.speed < 0 ? state.length : 0;
			state.enabled = true;
			// Always true here. Unity returns false when the animation cannot be played.
			return true;
		}

		public AnimationState PlayQueued(string animation)
		{
			AnimationState state = this[animation];
			bool playing = false;
			foreach (AnimationState other in states.Values) playing = playing || other.enabled;
			if (playing) queued.Add(state);
			else state.enabled = true;
			return state;
		}

		internal void Advance(float deltaTime)
		{
			foreach (AnimationState state in new List<AnimationState>(states.Values))
			{
				if (!state.enabled) continue;
				state.time += deltaTime * state.speed;
				bool loops = (state.wrapMode == WrapMode.Loop || (state.wrapMode == WrapMode.Default && wrapMode == WrapMode.Loop)) && state.length > 0;
				if (loops && state.time >= state.length) state.time = state.time % state.length;
				bool ended = !loops && (state.speed < 0 ? state.time <= 0 : state.time >= state.length);
				if (ended) state.time = state.speed < 0 ? 0 : state.length;
				if (state.clip.positionX != null) transform.localPosition = new Vector3(state.clip.positionX.Evaluate(state.time), transform.localPosition.y, transform.localPosition.z);
				if (ended)
				{
					state.enabled = false;
					state.time = 0;
					if (queued.Count > 0)
					{
						queued[0].enabled = true;
						queued.RemoveAt(0);
					}
				}
			}
		}
	}
}
