/*
 * Fixes the order in which a force status builder is run and returns the window it made.
 */
namespace WvWMenu
{
	public class ForceStatusWindowDirector
	{
		public ForceStatusWindowDirector()
		{
		}

		public ForceStatusWindow Create( IForceStatusWindowBuilder builder )
		{
			// Must come first because each later builder step writes into the created window.
			builder.CreateWindow();

			builder.SetForcePoint();
			builder.SetOccupationButtonCommand();
			builder.SetSimpleCommandButtonCommand();
			
			builder.SetRecentLogButtonCommand();
			builder.SetRankInfoButtonCommand();

			builder.SetCloseButtonCommand();
			return builder.GetWindow();
		}
	}
}
