/*
 * Bar type derived from BarBase that adds overridable alpha and color setters.
 */
using UnityEngine;

public class CustomColorBar : BarBase
{
	virtual public void SetAlpha(float alpha){
	}
	
	virtual public void SetColor(Color color){
	}
}
