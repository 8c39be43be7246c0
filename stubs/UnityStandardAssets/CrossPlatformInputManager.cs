// Replacement for the outside CrossPlatformInput code, written from TouchPad's and lookMove's calls:
// named virtual axes that pads register, update and share.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();

		public class VirtualAxis
		{
			public string name { get; }
			public float GetValue { get; private set; }
			public VirtualAxis(string name) { this.name = name; }
			public void Update(float value) => GetValue = value;
		}

		public static bool AxisExists(string name) => axes.ContainsKey(name);
		public static void RegisterVirtualAxis(VirtualAxis axis) => axes[axis.name] = axis;
		public static VirtualAxis VirtualAxisReference(string name) => axes[name];
		/// <summary>The axis value; 0 for a name no pad has registered.</summary>
		public static float GetAxis(string name) => axes.TryGetValue(name, out VirtualAxis a) ? a.GetValue : 0f;
	}
}
