/*
 * Default size of 1 by 1 for a bar. Width assignments are ignored unless a subclass overrides
 * them.
 */
using UnityEngine;

public abstract class DynamicSizeBar : BarBase
{
	public virtual float height
	{
		get
		{
			return 1f;
		}
	}

	public virtual float width
	{
		get
		{
			return 1f;
		}
		set
		{
		}
	}
}
