/*
 * Holds one tournament schedule: a wait time, a game count and one start and end time per game.
 * tournament_dates starts as an empty array rather than null.
 */
using System;

public class OfficialPvTournamentElement
{
	public struct TournamentDates
	{
		public System.DateTime start_dates;
		public System.DateTime end_dates;
	};

	public int	tournament_no;
	public int	wait_time;
	public int	games_num;
	public TournamentDates[] tournament_dates = new TournamentDates[0];

	public OfficialPvTournamentElement()
	{
		this.tournament_no = 0; this.wait_time = 0; this.games_num = 0;
	}
}
