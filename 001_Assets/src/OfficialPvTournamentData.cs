/*
 * Parses tournament schedules from a versioned binary stream into the base class's elements array
 * and finds one by tournament number. Each record stores its game count, followed by that many
 * start and end time pairs.
 */
using System;
using System.Globalization;
using Avabel;

public class OfficialPvTournamentData : MasterData<OfficialPvTournamentElement>
{
	public OfficialPvTournamentData()
	{
	}

	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		OfficialPvTournamentElement[] arr;
		arr = elements = new OfficialPvTournamentElement[element_count];

		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			OfficialPvTournamentElement ele = arr[i] = new OfficialPvTournamentElement();
			ele.tournament_no					= dis.readInt();
			ele.wait_time		 				= dis.readInt();
			// The user count fields are read only to move past them.
			dis.readInt();    // min_user_num
			dis.readInt();    // max_user_num
			ele.games_num		 				= dis.readInt();

			// The array length comes from games_num as read, so the loop below consumes exactly
			// games_num date pairs.
			ele.tournament_dates = new OfficialPvTournamentElement.TournamentDates[ele.games_num];
			for (int g = 0; g < ele.games_num; g++ )
			{
				// The times use a format such as "2015/06/03-18:30", parsed with the invariant
				// culture so the device's culture does not change the result.
				ele.tournament_dates[g].start_dates = DateTime.ParseExact(dis.readUtf8Len1(), "yyyy/MM/dd-HH:mm", CultureInfo.InvariantCulture);
				ele.tournament_dates[g].end_dates   = DateTime.ParseExact(dis.readUtf8Len1(), "yyyy/MM/dd-HH:mm", CultureInfo.InvariantCulture);
			}
		}
	}

	public OfficialPvTournamentElement Find(int t_no)
	{
		OfficialPvTournamentElement[] arr = elements;
		if (arr == null) return null;

		// The search runs from the end, so the last record wins when a tournament number appears
		// more than once.
		for (int i = arr.Length - 1; i >= 0; i--)
		{
			OfficialPvTournamentElement ele = arr[i];
			if (ele.tournament_no != t_no) continue;

			return ele;
		}

		return null;
	}

}
