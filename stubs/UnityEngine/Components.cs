// Stand-in for the Unity engine's animation, audio, particle, rendering and uGUI components.
// Animation and Animator states advance with the frames; audio, particles and materials record
// what they are asked and play nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }

	public class AnimationClip : Object
	{
		internal float len;
		internal WrapMode wrap;
		internal AnimationClip(string name, float length, WrapMode wrapMode) { this.name = name; len = length; wrap = wrapMode; }
		public float length { get { return len; } }
	}

	public class AnimationState : Object
	{
		internal AnimationClip clip;
		internal bool playing;
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get { return clip.length; } }
		public WrapMode wrapMode { get; set; }
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip { get; set; }
		public AnimationCullingType cullingType { get; set; }

		internal void AddClip(AnimationClip c)
		{
			states[c.name] = new AnimationState { clip = c, name = c.name, wrapMode = c.wrap };
			if (clip == null) { clip = c; }
		}

		public AnimationState this[string name]
		{
			get { AnimationState s; return name != null && states.TryGetValue(name, out s) ? s : null; }
		}

		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) { return false; }
			// Every other state is stopped, whatever its layer, while Unity's Play by default
			// stops only the states on the same layer.
			foreach (AnimationState o in states.Values) { if (o != s) { o.playing = false; } }
			if (!s.playing) { s.time = 0f; s.playing = true; }
			return true;
		}

		/// <summary>
		/// The fade length is ignored: the named state starts at once, as with Play, where Unity
		/// blends it in over fadeLength seconds.
		/// </summary>
		public void CrossFade(string name, float fadeLength) { Play(name); }

		public void Stop()
		{
			foreach (AnimationState s in states.Values) { s.playing = false; s.time = 0f; }
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.playing;
		}

		/// <summary>
		/// Does nothing in this stub, while Unity's Sample applies the current state of each
		/// enabled clip to the object at once.
		/// </summary>
		public void Sample() { }

		// Once and Default clips stop at their end; the other wrap modes keep playing.
		internal void Advance(float dt)
		{
			foreach (AnimationState s in states.Values)
			{
				if (!s.playing) { continue; }
				s.time += dt * s.speed;
				if ((s.wrapMode == WrapMode.Once || s.wrapMode == WrapMode.Default) && s.time >= s.length)
				{
					s.playing = false;
					s.time = 0f;
				}
			}
		}

		internal override void CopyTo(Component clone, Func<object, object> map)
		{
			base.CopyTo(clone, map);
			Animation a = (Animation)clone;
			foreach (AnimationState s in states.Values) { a.AddClip(s.clip); }
			a.clip = clip;
		}
	}

	public struct AnimatorStateInfo
	{
		internal float time;
		public float normalizedTime { get { return time; } }
	}

	// One layer; every state lasts one second.
	public class Animator : Behaviour
	{
		internal string state;
		float normalized;

		public void Play(string stateName, int layer, float normalizedTime)
		{
			state = stateName;
			normalized = normalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { time = normalized };
		}

		internal void Advance(float dt) { normalized += dt; }
	}

	public class AudioClip : Object
	{
		internal AudioClip(string name) { this.name = name; }
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		internal AudioClip lastClip;
		/// <summary>
		/// Play and Stop do nothing in this stub, while Unity's start and stop the source's clip.
		/// </summary>
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip clip) { lastClip = clip; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
	}

	public class Material : Object
	{
		internal readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		internal Material(string name) { this.name = name; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
	}

	// materials gives this renderer its own instances of the shared materials, named as the
	// engine names them ("Water (Instance)").
	public class Renderer : Component
	{
		internal Material[] shared = new Material[0];
		Material[] instances;

		public Material[] materials
		{
			get
			{
				if (instances == null)
				{
					instances = new Material[shared.Length];
					for (int i = 0; i < shared.Length; i++) { instances[i] = new Material(shared[i].name + " (Instance)"); }
				}
				return instances;
			}
		}

		internal override void CopyTo(Component clone, Func<object, object> map) { ((Renderer)clone).shared = shared; }
	}

	public class Canvas : Behaviour { }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEventBase { }

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		internal void Invoke() { foreach (UnityAction a in listeners.ToArray()) { a(); } }
	}
}

namespace UnityEngine.UI
{
	public class Selectable : Behaviour { }

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Graphic : Behaviour { }
	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }

		internal override void CopyTo(Component clone, System.Func<object, object> map)
		{
			base.CopyTo(clone, map);
			((Image)clone).sprite = sprite;
		}
	}
}
