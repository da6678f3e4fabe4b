/*
 * Reads the reply to boarding a weapon in the same layout as the creation reply: the int result
 * and then, for an OK result with data left, a seat via ReadSeatNoWord and the weapon id.
 */
namespace WvWWeapon
{
	public class WvWWeaponGetIntoResponsePacket : ResponsePacket
	{
		public WvWWeaponGetIntoResponsePacket()
		{
		}

		public ServerApiResult Result
		{
			get
			{
				return this.result;
			}
		}

		public SeatNo MobSeatNo
		{
			get
			{
				return this.mobSeatNo;
			}
		}

		public int WvWWeaponId
		{
			get
			{
				return this.wvwWeaponId;
			}
		}

		public int LifeTime
		{
			get
			{
				return this.lifeTime;
			}
		}

		public override bool ReadResponse(BinaryInputStream response)
		{
			this.result = (ServerApiResult)response.ReadInt();
			if (this.result == ServerApiResult.GAMEAPIRESULT_OK && !response.EndOfStream())
			{
				this.mobSeatNo = response.ReadSeatNoWord();
				this.wvwWeaponId = response.ReadInt();
				// The lifetime is read only if bytes remain; otherwise LifeTime stays 0.
				if (!response.EndOfStream())
				{
					this.lifeTime = response.ReadInt();
				}
			}
			return true;
		}

		private ServerApiResult result;

		private SeatNo mobSeatNo;

		private int wvwWeaponId;

		private int lifeTime;
	}
}
