/*
 * Tests whether every bit of one enum value is set in another, comparing them as unsigned 64-bit
 * numbers.
 */
using System;


namespace SceneModelViewer
{
	public static class EnumExtension
	{
		public static bool HasFlag(this Enum self, Enum flag)
		{
			ulong longSelf = Convert.ToUInt64(self);
			ulong longFlag = Convert.ToUInt64(flag);
			return (longSelf & longFlag) == longFlag;
		}

	}
}
