// Stand-in for Unity Standard Assets' BloomOptimized image effect (UnityStandardAssets.ImageEffects): holds its settings; draws nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BloomOptimized : MonoBehaviour
	{
		public Shader fastBloomShader;
		public float threshold;
		public float intensity;
	}
}
