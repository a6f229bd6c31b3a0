// Stand-in for the Unity engine: LayerMask and the project's layer names.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		/// <summary>The project's layers by index (the names the code asks for).</summary>
		static readonly string[] layerNames = new string[]
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Human", "Obstacle", "Zombie", "Spectator", "2D UI", "UIAlertView", "UIAlertView3D", "UILoadingIndicator",
			"UITutorial0", "UITutorial1", "UITutorial2", "UITutorial3", "UITutorial4", "UITutorial5", "", "",
			"", "", "", "", "", "", "", ""
		};

		int m_Mask;

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		/// <summary>-1 for a name that is not a layer of the project.</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			return Array.IndexOf(layerNames, layerName);
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1)
				{
					mask |= 1 << layer;
				}
			}
			return mask;
		}
	}
}
