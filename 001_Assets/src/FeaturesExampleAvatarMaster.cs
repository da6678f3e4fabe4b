/*
 * Loads the avatar appearance table from a binary master. The Create override gets a
 * FileDataInputStream and a row count, and builds one element per row that pairs a job byte with
 * an AvatarDisplay. Find then looks a row up by that job byte.
 */
using UnityEngine;

public class FeaturesExampleAvatarData :
		MasterData<FeaturesExampleAvatarElement>
{
	public FeaturesExampleAvatarData()
	{
	}

	protected override void Create( FileDataInputStream dis, short version, int element_count )
	{
		var items = this.elements = new FeaturesExampleAvatarElement[ element_count ];
		for( int i = 0; i < element_count; i++ )
		{
			// Seeking to row i before reading keeps each row's fields aligned. The version
			// argument is not consulted, so every row is read with the same layout.
			dis.seekElementAt(i);
			
			var display = new AvatarDisplay();
			// The job byte comes first in each row, ahead of the appearance fields, and it becomes
			// the element's lookup key.
			var jobId = dis.readByte();

			display.sex_no = dis.readByte();
			display.faceId = dis.readInt();
			display.bodyColorId = dis.readInt();
			display.hairId = dis.readInt();
			display.hairColorId = dis.readInt();
			display.headId = dis.readInt();
			display.topsId = dis.readInt();
			display.bottomsId = dis.readInt();
			display.rightWeaponId = dis.readInt();
			display.leftWeaponId = dis.readInt();
			display.acce1Id = dis.readInt();
			display.acce2Id = dis.readInt();
			display.acce3Id = dis.readInt();
			display.acce4Id = dis.readInt();

			var item = items[ i ] = new FeaturesExampleAvatarElement( jobId, display );
		}
	}

	/// <summary>
	/// Delegates to the base class predicate search, matching on jobId.
	/// </summary>
	public FeaturesExampleAvatarElement Find( byte jobId )			{ return Find( ele => ( ele.jobId == jobId ) ); }
}

public class FeaturesExampleAvatarElement
{
	private FeaturesExampleAvatarElement()
	{
	}

	public FeaturesExampleAvatarElement( byte jobId, AvatarDisplay avatarDisplay )
	{
		this.jobId = jobId;
		this.avatarDisplay = avatarDisplay;
	}

	public byte jobId { get; private set; }
	public AvatarDisplay avatarDisplay { get; private set; }
}
