/*
 * Announces world special bonuses in chat and in the inform text window, one message per nonzero
 * entry, preceded by a single header.
 */
using System;

public class WorldSpecialBonus
{
	/// <summary>
	/// ワールド特別ボーナス獲得時のメッセージ
	/// </summary>
	/// <param name="argS">各ボーナスの獲得数</param>
	public static void AddMsg( string[] argS )
	{
		bool isOnceOnly = true;
		int getCountType = 0;
		foreach( var count in argS )
		{
			// Int32.Parse throws on text that is not an integer, so every entry must be numeric.
			int nowValue = Int32.Parse( count );

			if( nowValue != 0 )
			{
				if( isOnceOnly )
				{
					Chat.AddSystemMessage( string.Format( StringTable.GetStringTable( StringTable.TableData.WORLD_SPECIAL_BONUS_HEADER ) ) );
					UGUI.InformTextWindow.ShowText( string.Format( StringTable.GetStringTable( StringTable.TableData.WORLD_SPECIAL_BONUS_HEADER ) ), true );
					isOnceOnly = false;
				}

				// The array position picks the message: for {"0","3","0","1"} the header shows,
				// then TYPE1 formatted with "3", then TYPE3 without a count. A nonzero entry past
				// position 3 adds only the header.
				switch( getCountType )
				{
				case 0:
					// The original string is formatted in, not the parsed number.
					Chat.AddSystemMessage( string.Format( StringTable.GetStringTable( StringTable.TableData.WORLD_SPECIAL_BONUS_TYPE0 ), count ) );
					UGUI.InformTextWindow.ShowText( string.Format( StringTable.GetStringTable( StringTable.TableData.WORLD_SPECIAL_BONUS_TYPE0 ), count ), true );
					break;
				case 1:
					Chat.AddSystemMessage( string.Format( StringTable.GetStringTable( StringTable.TableData.WORLD_SPECIAL_BONUS_TYPE1 ), count ) );
					UGUI.InformTextWindow.ShowText( string.Format( StringTable.GetStringTable( StringTable.TableData.WORLD_SPECIAL_BONUS_TYPE1 ), count ), true );
					break;
				case 2:
					Chat.AddSystemMessage( string.Format( StringTable.GetStringTable( StringTable.TableData.WORLD_SPECIAL_BONUS_TYPE2 ), count ) );
					UGUI.InformTextWindow.ShowText( string.Format( StringTable.GetStringTable( StringTable.TableData.WORLD_SPECIAL_BONUS_TYPE2 ), count ), true );
					break;
				case 3:
					Chat.AddSystemMessage( StringTable.GetStringTable( StringTable.TableData.WORLD_SPECIAL_BONUS_TYPE3 ) );
					UGUI.InformTextWindow.ShowText( StringTable.GetStringTable( StringTable.TableData.WORLD_SPECIAL_BONUS_TYPE3 ), true );
					break;
				}
			}

			getCountType++;
		}
	}
}
