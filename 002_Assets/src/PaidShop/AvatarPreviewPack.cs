/*
 * Groups preview players, each a name plus an AvatarDisplay, with the index last previewed.
 */
namespace PaidShop
{
	/** プレビュー情報詰め合わせ */
	public class AvatarPreviewPack
	{
		/** プレイヤー情報 */
		public class PlayerInfo
		{
			public string name;

			public AvatarDisplay avatar;

			public PlayerInfo(string name, AvatarDisplay avatar)
			{
				this.name   = name;
				this.avatar = avatar;
			}

			/// <summary>
			/// global:: is needed because this nested PlayerInfo hides the outer type of the same
			/// name.
			/// </summary>
			public PlayerInfo(global::PlayerInfo info)
			{
				this.name   = info.CharaName;
				this.avatar = new AvatarDisplay(info);
			}
		}

		/** プレビューインデックス */
		public int lastPreviewIndex
		{
			get;
			set;
		}

		/** プレイヤー情報 */
		public PlayerInfo[] playerInfo
		{
			get;
			set;
		}
	}
}
