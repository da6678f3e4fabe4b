using UnityEngine;

namespace GuildRoomFelling {
    public class UIClient : GuildRoomMining.UIClient {
	protected override void Awake() {
		base.Awake();

		text_manager = new GuildRoomFelling.TextManager( status_manager );
		status_manager.kind = (int)Farm_Kind.Tree;
		frame_manager = new GuildRoomField.FrameManager( (int)Farm_Kind.Tree );
	}
}
}
