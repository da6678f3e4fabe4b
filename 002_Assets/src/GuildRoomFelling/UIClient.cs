/*
 * Runs the mining room client's Awake setup, then replaces its text manager, status kind and frame
 * manager with tree-farm versions.
 */
using UnityEngine;

namespace GuildRoomFelling {
    public class UIClient : GuildRoomMining.UIClient {
	protected override void Awake() {
		base.Awake();

		text_manager = new GuildRoomFelling.TextManager( status_manager );
		status_manager.kind = (int)GuildRoomFarmKind.kTree;
		frame_manager = new GuildRoomField.FrameManager( (int)GuildRoomFarmKind.kTree );
	}
}
}
