// Stand-in for NGUI's UIDrawCall (only its clipping modes: nothing is drawn).
public class UIDrawCall
{
	public enum Clipping { None, HardClip, AlphaClip, SoftClip }
}
