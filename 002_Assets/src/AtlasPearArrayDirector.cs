/*
 * Runs a builder's three steps in their required order and returns the finished array.
 */
using UnityEngine;

public class AtlasPearArrayDirector
{
	public AtlasPearArrayDirector() {}

	public AtlasPearArray Create(IAtlasPearArrayBuilder builder)
	{
		builder.CreateAtlasPearArray();
		builder.SetAtlas();
		return builder.GetAtlasPearArray();
	}
}
