// Engine stand-in (not Unity): an Animator with parameters, layer weights and look-at calls, and a
// small controller: a trigger that names a clip plays it on its layer for its length, and the clip's
// event, if any, is sent with SendMessage at its end.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length;
		public int layer;
		/// <summary>The state shown while the clip plays; the clip's name when empty.</summary>
		public string state;
		/// <summary>The method SendMessage calls when the clip ends.</summary>
		public string eventFunction;
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
	}

	public struct AnimatorStateInfo
	{
		public int shortNameHash;
	}

	public class Animator : Behaviour, IStep
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		[NonSerialized] readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		[NonSerialized] readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		[NonSerialized] readonly Dictionary<int, (AnimationClip clip, float left)> playing = new Dictionary<int, (AnimationClip, float)>();
		[NonSerialized] public Vector3 lookAtPosition;
		[NonSerialized] public float lookAtWeight;

		public static int StringToHash(string name)
		{
			unchecked
			{
				int h = (int)2166136261;
				foreach (char c in name) h = (h ^ c) * 16777619;
				return h;
			}
		}

		public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
		public void SetFloat(int id, float value) => parameters[id] = value;
		public float GetFloat(string name) => GetFloat(StringToHash(name));
		public float GetFloat(int id) => parameters.TryGetValue(id, out object v) ? (float)v : 0f;
		public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
		public void SetBool(int id, bool value) => parameters[id] = value;
		public bool GetBool(string name) => parameters.TryGetValue(StringToHash(name), out object v) && (bool)v;
		public void SetInteger(int id, int value) => parameters[id] = value;
		public void SetTrigger(string name) => SetTrigger(StringToHash(name));

		public void SetTrigger(int id)
		{
			AnimationClip clip = runtimeAnimatorController?.animationClips.FirstOrDefault(c => StringToHash(c.name) == id);
			if (clip != null) playing[clip.layer] = (clip, clip.length);
		}

		public void SetLayerWeight(int layer, float weight) => layerWeights[layer] = weight;
		public float GetLayerWeight(int layer) => layerWeights.TryGetValue(layer, out float w) ? w : 0f;
		public void SetLookAtPosition(Vector3 position) => lookAtPosition = position;
		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) => lookAtWeight = weight;

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo
		{
			shortNameHash = playing.TryGetValue(layer, out var p) ? StringToHash(string.IsNullOrEmpty(p.clip.state) ? p.clip.name : p.clip.state) : 0
		};

		/// <summary>Names of the clips playing, for the host to show.</summary>
		public IEnumerable<string> Playing => playing.Values.Select(p => p.clip.name);

		void IStep.Step()
		{
			foreach (int layer in playing.Keys.ToList())
			{
				var (clip, left) = playing[layer];
				left -= Time.deltaTime;
				if (left > 0f)
				{
					playing[layer] = (clip, left);
					continue;
				}
				playing.Remove(layer);
				if (!string.IsNullOrEmpty(clip.eventFunction)) gameObject.SendMessage(clip.eventFunction);
			}
			if (enabled && !destroyed) gameObject.SendMessage("OnAnimatorIK");
		}
	}
}
