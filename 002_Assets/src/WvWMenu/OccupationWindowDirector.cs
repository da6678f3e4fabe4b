/*
 * Runs the occupation builder in a fixed order, creating the window first and the close button
 * last, then returns the result.
 */
namespace WvWMenu
{
	public class OccupationWindowDirector
	{
		public OccupationWindowDirector()
		{
		}

		public OccupationWindow Create( IOccupationWindowBuilder builder )
		{
			builder.CreateWindow();

			builder.SetRescueCommandManager();
			builder.SetFieldInfos();
			builder.SetForceStatusButtonCommand();
			builder.SetSimpleCommandButtonCommand();

			builder.SetCloseButtonCommand();
			return builder.GetWindow();
		}
	}
}
