public enum GuildRoomHouseSloteState {
	HOUSNG_SLOT_STATE_INVALID		= 0,	//初期値
	HOUSNG_SLOT_STATE_EMPTY			= 1,	//空
	HOUSNG_SLOT_STATE_USE			= 2,	//使用中	
	HOUSNG_SLOT_STATE_LOCK_ENABLE_OPEN	= 3,	//ロック中
	HOUSNG_SLOT_STATE_LOCK_DISABLE_OPEN	= 4,	//ロック中 開放条件未達成
};
