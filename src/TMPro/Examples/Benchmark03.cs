/*
 * On start, spawns NumberOfNPC yellow "@" labels at the origin. It uses TextMeshPro when SpawnType
 * is 0 and legacy TextMesh with TheFont for any other value.
 */
using UnityEngine;
using UnityEngine.UI;

// Simple benchmark spawning either TextMeshPro or legacy TextMesh components.

namespace TMPro.Examples
{
	public class Benchmark03 : MonoBehaviour
	{
		public int SpawnType;
		public Font TheFont;
		public int NumberOfNPC = 12;

		void Awake()
		{			
		}

		// Use this for initialization
		void Start()
		{
			for (int i = 0; i < NumberOfNPC; i++)
			{
				if(SpawnType == 0)
				{
					GameObject go = new GameObject();
					go.transform.position = new Vector3(0, 0, 0);

					TextMeshPro label = go.AddComponent<TextMeshPro>();
					label.alignment = TextAlignmentOptions.Center;
					label.fontSize = 96;
					label.text = "@";
					label.color = new Color32(255, 255, 0, 255);

				}
				else
				{
					GameObject go = new GameObject();
					go.transform.position = new Vector3(0, 0, 0);

					TextMesh textMesh = go.AddComponent<TextMesh>();
					// Legacy TextMesh draws through its renderer, so the font's material is
					// assigned along with the font, and TheFont must be set whenever SpawnType is
					// not 0.
					textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
					textMesh.font = TheFont;
					textMesh.anchor = TextAnchor.MiddleCenter;
					textMesh.fontSize = 96;
					textMesh.color = new Color32(255, 255, 0, 255);
					textMesh.text = "@";
				}
			}

		}

	}
}
